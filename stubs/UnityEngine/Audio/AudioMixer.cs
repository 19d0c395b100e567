// Stand-in for the Unity engine's AudioMixer: keeps the exposed parameters set; mixes nothing.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        Dictionary<string, float> values = new Dictionary<string, float>();
        public bool SetFloat(string n, float v) { values[n] = v; return true; }
        public bool GetFloat(string n, out float v) { return values.TryGetValue(n, out v); }
    }
}
