// Stand-in for the Unity engine's SceneManager: scenes are builder delegates that the host registers;
// loads and unloads happen at the start of the next frame (Engine.Step).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static Dictionary<string, KeyValuePair<int, Action>> scenes = new Dictionary<string, KeyValuePair<int, Action>>();
        class Scene { public int handle, buildIndex; }
        static List<Scene> loaded = new List<Scene>();
        static List<Action> pending = new List<Action>();
        static Scene active = new Scene();
        static int next = 1;

        public static void RegisterScene(string name, int buildIndex, Action build) { scenes[name] = new KeyValuePair<int, Action>(buildIndex, build); }
        public static void LoadScene(string name) { Load(name, -1, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int buildIndex, LoadSceneMode mode) { return Load(null, buildIndex, mode); }
        /// <summary>
        /// The last loaded scene is unloaded here like any other and its root objects are killed,
        /// while Unity refuses to unload the only loaded scene.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(int buildIndex)
        {
            var s = loaded.FirstOrDefault(x => x.buildIndex == buildIndex);
            if (s == null) { Debug.LogError("Scene to unload is invalid"); return null; }
            var op = new AsyncOperation();
            pending.Add(() =>
            {
                foreach (var g in Engine.Live().Where(g => g.transform.parent == null && g.sceneId == s.handle).ToArray()) Engine.Kill(g);
                loaded.Remove(s);
                if (active == s && loaded.Count > 0) active = loaded[0];
                Engine.newSceneId = active.handle;
                op.isDone = true;
            });
            return op;
        }

        static AsyncOperation Load(string name, int index, LoadSceneMode mode)
        {
            var e = scenes.FirstOrDefault(k => name != null ? k.Key == name : k.Value.Key == index);
            if (e.Key == null)
            {
                Debug.LogError("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation();
            pending.Add(() =>
            {
                if (mode == LoadSceneMode.Single)
                {
                    foreach (var g in Engine.Live().Where(g => g.transform.parent == null && g.sceneId >= 0).ToArray()) Engine.Kill(g);
                    loaded.Clear();
                }
                var s = new Scene { handle = next++, buildIndex = e.Value.Key };
                loaded.Add(s);
                if (mode == LoadSceneMode.Single || loaded.Count == 1) active = s;
                Engine.newSceneId = s.handle;
                try { Engine.Build(e.Value.Value); }
                finally { Engine.newSceneId = active.handle; }
                op.isDone = true;
            });
            return op;
        }

        internal static void Process()
        {
            var p = pending.ToArray();
            pending.Clear();
            foreach (var a in p) a();
        }

        internal static void Clear() { loaded.Clear(); pending.Clear(); active = new Scene(); }
    }
}
