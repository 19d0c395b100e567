// Stand-in for the Unity engine's AudioSource and AudioClip: no sound plays; a source only knows whether it is playing.
namespace UnityEngine
{
    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        bool playing;
        public AudioClip clip { get; set; }
        public bool isPlaying { get { return playing && isActiveAndEnabled; } }
        public void Play() { playing = isActiveAndEnabled; }
        public void Stop() { playing = false; }
    }
}
