// Stand-in for the Unity engine's Input: keys, mouse buttons and the mouse position are set by the host; a press or release is seen in the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None, A, D, F, G, H, S, UpArrow, DownArrow, RightArrow, LeftArrow, RightShift, LeftShift, RightAlt, LeftAlt, Mouse0, Mouse1, Mouse2 }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> downAt = new Dictionary<KeyCode, int>(), upAt = new Dictionary<KeyCode, int>();

        // Stand-in setters. GetKeyDown/GetKeyUp answer true during the next frame the loop runs.
        public static Vector3 mousePosition { get; set; }

        public static void SetKey(KeyCode k, bool pressed)
        {
            if (pressed == held.Contains(k)) return;
            if (pressed) held.Add(k); else held.Remove(k);
            (pressed ? downAt : upAt)[k] = Time.frameCount + 1;
        }

        public static void SetMouseButton(int b, bool pressed) { SetKey(KeyCode.Mouse0 + b, pressed); }

        public static void ResetInputAxes()
        {
            held.Clear();
            downAt.Clear();
            upAt.Clear();
        }

        public static bool GetKey(KeyCode k) { return held.Contains(k); }
        public static bool GetKeyDown(KeyCode k) { int f; return downAt.TryGetValue(k, out f) && f == Time.frameCount; }
        public static bool GetKeyUp(KeyCode k) { int f; return upAt.TryGetValue(k, out f) && f == Time.frameCount; }
        public static bool GetMouseButton(int b) { return GetKey(KeyCode.Mouse0 + b); }
        public static bool GetMouseButtonDown(int b) { return GetKeyDown(KeyCode.Mouse0 + b); }
        public static bool GetMouseButtonUp(int b) { return GetKeyUp(KeyCode.Mouse0 + b); }
    }
}
