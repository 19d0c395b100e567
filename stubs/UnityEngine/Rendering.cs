// Stand-in for the Unity engine's renderers, materials, TextMesh and ParticleSystem: they hold values; nothing is drawn.
namespace UnityEngine
{
    public class Material : Object
    {
        public Texture mainTexture { get; set; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
    }

    public class MeshRenderer : Renderer { }
    public sealed class TrailRenderer : Renderer { }

    public sealed class TextMesh : Component
    {
        public string text { get; set; }
    }

    public sealed class ParticleSystem : Component
    {
        bool playing, on;
        float stopAt;
        // Stand-in settings (the engine keeps them in its main module): a system plays when its object
        // becomes active and stops after duration seconds of game time unless it loops.
        public bool playOnAwake = true;
        public bool loop;
        public float duration = 5;

        public bool isPlaying { get { return playing && gameObject.activeInHierarchy && (loop || Time.time < stopAt); } }
        public void Play() { playing = true; stopAt = Time.time + duration; }
        public void Stop() { playing = false; }

        // Called by the frame loop when the activation of the object may have changed.
        internal void OnActive(bool active)
        {
            if (active && !on && playOnAwake) Play();
            on = active;
        }
    }
}
