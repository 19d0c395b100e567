// Stand-in for the Unity engine's UnityEvent and UnityAction (listeners really invoked; an exception
// in a listener is logged, as the engine's event dispatch does).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<UnityAction> listeners = new List<UnityAction>();
        public void RemoveAllListeners() { listeners.Clear(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke()
        {
            foreach (var a in listeners.ToArray())
                try { a(); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}

namespace UnityEngine.Assertions { public static class Assert { } }
