// Stand-in for the Unity engine's Object, GameObject, Component and Behaviour: the object model
// (hierarchy, components, activation, Instantiate copies, deferred Destroy, "destroyed equals null").
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = "";
        public virtual string name { get { return _name; } set { _name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object o) { if (o) Engine.destroyQueue.Add(o); }
        public static void DestroyImmediate(Object o) { Engine.Kill(o); }
        public static void DontDestroyOnLoad(Object o)
        {
            GameObject g = o as GameObject ?? (o is Component ? ((Component)o).gameObject : null);
            if (!g) return;
            if (g.transform.parent != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            else g.sceneId = -1;
        }
        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        /// <summary>
        /// Only components are searched, so asking for GameObject as the type gives an empty array
        /// here, while Unity returns the active GameObjects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var g in Engine.objects)
                foreach (var c in g.comps)
                    if (c is T && Engine.IsLive(g) && g.activeInHierarchy) found.Add((T)(object)c);
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return Engine.Clone(original, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Engine.Clone(original, parent, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return Engine.Clone(original, null, Tuple.Create(position, rotation)); }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal bool active = true;
        internal int sceneId;
        Transform _t;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            // Every GameObject made here gets a RectTransform, whereas Unity gives a new
            // GameObject a plain Transform.
            _t = new RectTransform(); _t.go = this; comps.Add(_t);
            sceneId = Engine.newSceneId;
            Engine.objects.Add(this);
        }

        public Transform transform { get { return _t; } internal set { _t = value; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (_t.parent == null || _t.parent.gameObject.activeInHierarchy); } }
        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value; Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type t)
        {
            if (t == typeof(Transform) || t == typeof(RectTransform)) return _t;
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this; comps.Add(c);
            Engine.Refresh(this);
            return c;
        }
        public T GetComponent<T>() { return comps.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return comps.OfType<T>().ToArray(); }
        public Component GetComponent(Type t) { return comps.FirstOrDefault(t.IsInstanceOfType); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var r = new List<T>(); Collect(this, includeInactive, r); return r.ToArray(); }
        static void Collect<T>(GameObject g, bool all, List<T> r)
        {
            if (!all && !g.activeInHierarchy) return;
            r.AddRange(g.comps.OfType<T>());
            foreach (var c in g._t.children) Collect(c.gameObject, all, r);
        }

        public static GameObject Find(string name)
        {
            string[] p = name.Split('/');
            return Engine.Live().FirstOrDefault(g => g.activeInHierarchy && PathIs(g, p));
        }
        static bool PathIs(GameObject g, string[] p)
        {
            Transform t = g._t;
            for (int i = p.Length - 1; i >= 0; i--)
            {
                if (p[i] == "" && i == 0) return t == null;
                if (t == null || t.name != p[i]) return false;
                t = t.parent;
            }
            return true;
        }
        /// <summary>
        /// A tag that no object uses, or that is not defined, gives null in this stub, unlike
        /// Unity, which throws for an undefined tag.
        /// </summary>
        public static GameObject FindWithTag(string tag) { return Engine.Live().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set { if (_enabled == value) return; _enabled = value; var mb = this as MonoBehaviour; if (mb != null && mb.awoken) Engine.Refresh(this, go); }
        }
        public bool isActiveAndEnabled { get { return _enabled && go.activeInHierarchy; } }
    }
}
