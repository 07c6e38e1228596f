// Plain stand-in of the Unity engine API (core): scenes. Scene files are not here: a loaded scene is empty unless
// the host registers a builder for its name in SceneManager.SceneBuilders (stand-in only), which creates what the scene file would.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Keeps scenes as numbered handles in a static table. A load is queued and runs only once
    /// ProcessPendingLoads finds its operation allowed to activate. There, a Single load makes the
    /// new scene active, unloads every other loaded scene except the DontDestroyOnLoad one, then
    /// runs any registered builder. The enum has only Single, while Unity's also has Additive.
    /// </summary>
    public enum LoadSceneMode { Single = 0 }

    public struct Scene : IEquatable<Scene>
    {
        internal int handle;
        internal Scene(int handle) { this.handle = handle; }
        SceneManager.SceneData Data => SceneManager.Data(handle);
        public string name => Data?.name;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects()
        {
            var self = this;
            return Engine.LiveObjects().Where(g => g.transform.parent == null && g.scene == self).ToArray();
        }
        public bool Equals(Scene other) => handle == other.handle;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => handle;
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
    }

    public static class SceneManager
    {
        internal class SceneData { public string name; public bool loaded; }

        static readonly Dictionary<int, SceneData> scenes = new Dictionary<int, SceneData>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();
        static int nextHandle;
        static Scene active;
        internal static Scene DontDestroyOnLoadScene;

        /// <summary>Stand-in only: the scenes of the build settings, in build index order.</summary>
        public static readonly List<string> BuildScenes = new List<string>();
        /// <summary>Stand-in only: builds a scene's objects when it loads, as its scene file would.</summary>
        public static readonly Dictionary<string, Action<Scene>> SceneBuilders = new Dictionary<string, Action<Scene>>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        static SceneManager() => ResetScenes();

        internal static SceneData Data(int handle) => scenes.TryGetValue(handle, out var d) ? d : null;

        static Scene Create(string name, bool loaded)
        {
            var h = ++nextHandle;
            scenes[h] = new SceneData { name = name, loaded = loaded };
            return new Scene(h);
        }

        internal static void ResetScenes()
        {
            BuildScenes.Clear();
            SceneBuilders.Clear();
            scenes.Clear();
            pending.Clear();
            DontDestroyOnLoadScene = Create("DontDestroyOnLoad", true);
            active = Create(BuildScenes.Count > 0 ? BuildScenes[0] : "Untitled", true);
        }
        public static Scene GetActiveScene() => active;

        static string NameOf(int buildIndex) => buildIndex >= 0 && buildIndex < BuildScenes.Count ? BuildScenes[buildIndex] : throw new ArgumentException("Scene index not in build settings: " + buildIndex);

        // As in Unity, a load starts on the next frame.
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        /// <summary>
        /// Any name is queued and later loaded as a scene, which stays empty without a builder,
        /// while Unity refuses a scene missing from the build settings and logs an error.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) => pending.Add((sceneName, mode, new AsyncOperation()));
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            pending.Add((sceneName, mode, op));
            return op;
        }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(NameOf(sceneBuildIndex), mode);

        static void Unload(Scene scene)
        {
            foreach (var root in scene.GetRootGameObjects()) Engine.DestroyNow(root);
            scenes[scene.handle].loaded = false;
            sceneUnloaded?.Invoke(scene);
            scenes.Remove(scene.handle);
        }

        internal static void ProcessPendingLoads()
        {
            foreach (var p in pending.ToList())
            {
                if (!p.op.allowSceneActivation) continue;
                pending.Remove(p);
                var scene = Create(p.name, true);
                if (p.mode == LoadSceneMode.Single)
                {
                    var old = active;
                    active = scene;
                    // As in Unity, the old scenes unload with the new one loaded and active.
                    foreach (var h in scenes.Where(kv => kv.Value.loaded && kv.Key != DontDestroyOnLoadScene.handle && kv.Key != scene.handle).Select(kv => kv.Key).ToList())
                        Unload(new Scene(h));
                    activeSceneChanged?.Invoke(old, scene);
                }
                if (SceneBuilders.TryGetValue(p.name, out var build)) BuildInto(scene, build);
                p.op.Complete();
                sceneLoaded?.Invoke(scene, p.mode);
            }
        }

        static void BuildInto(Scene scene, Action<Scene> build)
        {
            var old = active;
            active = scene;
            try { build(scene); }
            finally { active = old; }
        }
    }
}
