// Stand-in for the Unity engine's player loop: MonoBehaviour messages, coroutines, Invoke and Time,
// driven by a simulated clock that the host steps (Engine.Step/Run/RunUntil).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCo(this, routine); }
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Engine.Method(GetType(), methodName, 0);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Engine.StartCo(this, (IEnumerator)Engine.Call(this, m));
        }
        public void StopCoroutine(Coroutine c) { if (c != null) c.done = true; }
        public void StopCoroutine(IEnumerator r) { foreach (var c in Engine.coroutines) if (c.mb == this && c.root == r) c.done = true; }
        public void Invoke(string methodName, float time)
        {
            MethodInfo m = Engine.Method(GetType(), methodName, 0);
            if (m == null) Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
            else Engine.invokes.Add(new Engine.Inv { mb = this, name = methodName, m = m, due = Engine.time + time });
        }
        public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.mb == this); }
        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.mb == this && i.name == methodName); }
        public bool IsInvoking(string methodName) { return Engine.invokes.Any(i => i.mb == this && i.name == methodName); }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double until;
        public WaitForSecondsRealtime(float time) { until = Engine.unscaled + time; }
        public override bool keepWaiting { get { return Engine.unscaled < until - 1e-6; } }
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress jumps from 0 to 1, with none of the values in between that the engine reports
        /// while loading.
        /// </summary>
        public float progress { get { return isDone ? 1 : 0; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour mb;
        internal IEnumerator root;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double until;
        internal bool done;
        internal int frame;

        internal bool Ready()
        {
            if (wait is WaitForSeconds) return Engine.time >= until - 1e-6;
            if (wait is Coroutine) return ((Coroutine)wait).done;
            if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
            // Any other yielded value, including null, resumes on the next frame's coroutine pass
            // after Update; there is no end-of-frame or fixed-update timing as in the engine.
            return true;
        }
        internal void Advance()
        {
            frame = Engine.frame;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                wait = top.Current;
                if (wait is IEnumerator) { stack.Push((IEnumerator)wait); continue; }
                if (wait is WaitForSeconds) until = Engine.time + ((WaitForSeconds)wait).seconds;
                return;
            }
        }
    }

    public static class Time
    {
        internal static bool inFixed;
        internal static float dt;
        public static float time { get { return (float)(inFixed ? Engine.fixedTime : Engine.time); } }
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : dt; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get { return Engine.frame; } }
    }

    public static class Engine
    {
        public static float FrameTime = 1f / 30f;
        internal static double time, unscaled, fixedTime;
        internal static int frame, building, newSceneId;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Inv> invokes = new List<Inv>();
        internal static List<Object> destroyQueue = new List<Object>();
        static Dictionary<Tuple<Type, string, int>, MethodInfo> methods = new Dictionary<Tuple<Type, string, int>, MethodInfo>();
        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal class Inv { public MonoBehaviour mb; public string name; public MethodInfo m; public double due; }

        public static void Step()
        {
            frame++;
            Time.dt = FrameTime * Time.timeScale;
            unscaled += FrameTime; time += Time.dt;
            SceneManager.Process();
            // As in the engine, Start of every active new object runs before the frame's first FixedUpdate and Update.
            StartNew();
            Time.inFixed = true;
            // There is no cap on catch-up steps like the engine's maximumDeltaTime. With the
            // defaults, 1/30 s frames and 0.02 s steps, frames run 1, 2, 2 FixedUpdates in turn:
            // five steps every three frames.
            while (fixedTime + Time.fixedDeltaTime <= time + 1e-7)
            {
                fixedTime += Time.fixedDeltaTime;
                Send("FixedUpdate");
                Rigidbody.StepAll(Time.fixedDeltaTime);
            }
            Time.inFixed = false;
            StartNew();
            Send("Update");
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || c.frame == frame) continue;
                if (!c.mb) c.done = true;
                else if (c.Ready()) c.Advance();
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var i in invokes.ToArray())
            {
                if (!i.mb) { invokes.Remove(i); continue; }
                if (i.due > time + 1e-6 || !invokes.Remove(i)) continue;
                Call(i.mb, i.m);
            }
            Send("LateUpdate");
            var now = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (var o in now) Kill(o);
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        static void StartNew()
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.live && !mb.started)
                {
                    mb.started = true;
                    var r = Call(mb, Method(mb.GetType(), "Start", 0)) as IEnumerator;
                    if (r != null) StartCo(mb, r);
                }
        }

        public static void Run(float seconds)
        {
            double end = unscaled + seconds - 1e-6;
            while (unscaled < end) Step();
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            double end = unscaled + maxSeconds - 1e-6;
            while (!condition())
            {
                if (unscaled >= end) return false;
                Step();
            }
            return true;
        }

        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            // Awake and OnEnable for objects made inside Build wait until the outermost Build
            // ends, then run root by root, where the engine runs Awake as each component is added
            // to an active object.
            if (building == 0) foreach (var g in Live().Where(g => g.transform.parent == null).ToArray()) Refresh(g);
        }

        public static void MakePrefab(GameObject go)
        {
            building++; go.transform.SetParent(null, true); building--;
            // A root with sceneId -2 acts as a prefab asset: IsLive and Refresh skip it, so its
            // scripts never wake, start or update.
            go.sceneId = -2;
        }

        public static void SendToAll(string method, params object[] args)
        {
            args = args ?? new object[] { null };
            foreach (var mb in behaviours.ToArray())
                if (mb.live && !mb.destroyed) Call(mb, Method(mb.GetType(), method, args.Length), args);
        }

        public static void Reset()
        {
            foreach (var g in objects.ToArray()) if (g.transform.parent == null) Kill(g);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            SceneManager.Clear();
            time = unscaled = fixedTime = 0; frame = building = newSceneId = 0;
            Time.timeScale = 1; Time.fixedDeltaTime = 0.02f; Time.dt = 0; FrameTime = 1f / 30f;
            Input.ResetInputAxes();
        }

        internal static IEnumerable<GameObject> Live() { return objects.Where(IsLive); }
        internal static bool IsLive(GameObject g) { return !g.destroyed && g.transform.root.gameObject.sceneId != -2; }

        internal static MethodInfo Method(Type t, string name, int argc)
        {
            var k = Tuple.Create(t, name, argc);
            MethodInfo m;
            if (methods.TryGetValue(k, out m)) return m;
            for (Type b = t; b != null && m == null; b = b.BaseType)
                m = b.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
            return methods[k] = m;
        }

        internal static object Call(object target, MethodInfo m, params object[] args)
        {
            if (m == null) return null;
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        static void Send(string name)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.live && mb.started && !mb.destroyed) Call(mb, Method(mb.GetType(), name, 0));
        }

        internal static Coroutine StartCo(MonoBehaviour mb, IEnumerator r)
        {
            if (r == null) { Debug.LogError("Coroutine continue failure: routine is null"); return null; }
            if (!mb || !mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + (mb ? mb.name : "") + "' is inactive!");
                return null;
            }
            var c = new Coroutine { mb = mb, root = r };
            c.stack.Push(r);
            coroutines.Add(c);
            c.Advance();
            return c;
        }

        internal static void StopAll(MonoBehaviour mb) { foreach (var c in coroutines) if (c.mb == mb) c.done = true; }

        // Awake/OnEnable/OnDisable for the MonoBehaviours of g's hierarchy after a change of activation.
        internal static void Refresh(GameObject g)
        {
            if (building > 0 || !g || g.transform.root.gameObject.sceneId == -2) return;
            foreach (var c in g.comps.ToArray()) Refresh(c, g);
            foreach (var t in g.transform.children.ToArray()) Refresh(t.gameObject);
        }

        internal static void Refresh(Component c, GameObject g)
        {
            var ps = c as ParticleSystem; if (ps != null) ps.OnActive(g.activeInHierarchy);
            var mb = c as MonoBehaviour;
            if (!mb) return;
            if (!mb.awoken && g.activeInHierarchy)
            {
                mb.awoken = true; behaviours.Add(mb);
                Call(mb, Method(mb.GetType(), "Awake", 0));
            }
            if (!mb) return;
            bool on = mb.awoken && mb.enabled && g.activeInHierarchy;
            if (on && !mb.live) { mb.live = true; Call(mb, Method(mb.GetType(), "OnEnable", 0)); }
            else if (!on && mb.live) { mb.live = false; Call(mb, Method(mb.GetType(), "OnDisable", 0)); }
            if (!g.activeInHierarchy) StopAll(mb);
        }

        internal static void Kill(Object o)
        {
            if (!o) return;
            var g = o as GameObject;
            var c = o as Component;
            if (g != null)
            {
                KillGo(g);
                var p = g.transform._parent;
                if (p != null) p.children.Remove(g.transform);
            }
            else if (c is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (c != null) { KillComp(c); c.go.comps.Remove(c); }
            else o.destroyed = true;
        }

        static void KillGo(GameObject g)
        {
            foreach (var t in g.transform.children.ToArray()) KillGo(t.gameObject);
            foreach (var c in g.comps.ToArray()) KillComp(c);
            g.destroyed = true;
        }

        static void KillComp(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb.live) { mb.live = false; Call(mb, Method(mb.GetType(), "OnDisable", 0)); }
                if (mb.awoken) Call(mb, Method(mb.GetType(), "OnDestroy", 0));
                StopAll(mb); invokes.RemoveAll(i => i.mb == mb);
            }
            c.destroyed = true;
        }

        internal static T Clone<T>(T orig, Transform parent, Tuple<Vector3, Quaternion> pr) where T : Object
        {
            if (!orig) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = orig as GameObject ?? (orig is Component ? ((Component)(object)orig).gameObject : null);
            // Any other Object is copied with shallow references, so its arrays and lists stay
            // shared with the original, while the engine's copy of serialized data gives the clone
            // its own.
            if (src == null) { var o = (Object)memberwise.Invoke(orig, null); o.name = orig.name + "(Clone)"; return (T)o; }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            building++;
            GameObject g;
            try
            {
                g = CopyGo(src, map);
                // The memberwise copy already gave every field the source's value, private
                // unserialized ones included, and Fix remaps the reference fields too; the
                // engine's Instantiate carries over only serialized fields.
                foreach (var v in map.Values.ToArray()) if (!(v is Transform) && v is Component) Fix(v, map);
                g.name = src.name + "(Clone)";
                g.sceneId = newSceneId;
                Transform t = g.transform;
                Vector3 wp = pr != null ? pr.Item1 : src.transform.position;
                Quaternion wr = pr != null ? pr.Item2 : src.transform.rotation;
                if (parent != null) t.SetParent(parent, false);
                if (parent == null || pr != null) { t.position = wp; t.rotation = wr; }
            }
            finally { building--; }
            Refresh(g);
            return (T)map[orig];
        }

        static GameObject CopyGo(GameObject src, Dictionary<object, object> map)
        {
            var g = (GameObject)memberwise.Invoke(src, null);
            map[src] = g; objects.Add(g);
            g.comps = new List<Component>();
            foreach (var c in src.comps)
            {
                var k = (Component)memberwise.Invoke(c, null);
                k.go = g; g.comps.Add(k); map[c] = k;
                var mb = k as MonoBehaviour;
                if (mb != null) mb.awoken = mb.live = mb.started = false;
            }
            var t = (Transform)map[src.transform];
            g.transform = t; t._parent = null; t.children = new List<Transform>();
            foreach (var ch in src.transform.children)
            {
                var cg = CopyGo(ch.gameObject, map);
                cg.transform._parent = t; t.children.Add(cg.transform);
            }
            return g;
        }

        // Unity copies serialized data: references into the copied hierarchy point to the copies,
        // arrays, lists and [Serializable] classes are copied.
        static void Fix(object o, Dictionary<object, object> map)
        {
            for (Type t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.FieldType.IsValueType && !f.FieldType.IsPointer) f.SetValue(o, Copy(f.GetValue(o), map));
        }

        static object Copy(object v, Dictionary<object, object> map)
        {
            object r;
            if (v == null) return null;
            if (map.TryGetValue(v, out r)) return r;
            if (v is Coroutine) return null;
            if (v is Object || v is string || v is Delegate || v is Type) return v;
            Type t = v.GetType();
            var a = v as Array;
            if (a != null && a.Rank == 1)
            {
                a = (Array)a.Clone(); map[v] = a;
                if (!t.GetElementType().IsValueType) for (int i = 0; i < a.Length; i++) a.SetValue(Copy(a.GetValue(i), map), i);
                return a;
            }
            if (t.IsGenericType && v is IList)
            {
                var l = (IList)Activator.CreateInstance(t); map[v] = l;
                foreach (var e in (IList)v) l.Add(Copy(e, map));
                return l;
            }
            if (t.IsGenericType && v is IDictionary)
            {
                var d = (IDictionary)Activator.CreateInstance(t); map[v] = d;
                foreach (DictionaryEntry e in (IDictionary)v) d[e.Key] = Copy(e.Value, map);
                return d;
            }
            if (!t.IsValueType && t.Assembly != typeof(object).Assembly && (t.IsDefined(typeof(SerializableAttribute), false) || v is UnityEventBase))
            {
                r = memberwise.Invoke(v, null); map[v] = r;
                Fix(r, map);
                return r;
            }
            return v;
        }
    }
}
