// Plain stand-in of the Unity engine API (core): the frame loop that the host drives, and Time.
// Stand-in only (not Unity API): Engine.Boot, Engine.Step, Engine.Reset and the events below.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Step advances Time by the given seconds, then runs one frame in this order: pending scene
    /// loads, FrameStarted, Start for behaviours not yet started that are enabled and active, fixed
    /// steps until fixedTime catches up with time, Update, coroutines, UpdateFinished, LateUpdate,
    /// end-of-frame coroutines and, last, destroys that are due. Components come in through OnAdded
    /// and get Awake and OnEnable through OnActivated. Message methods are found by reflection and
    /// cached by type, name and argument count.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        public static bool inFixedTimeStep { get; internal set; }
    }

    public static class Engine
    {
        /// <summary>Raised each frame after Time is advanced, before Start and Update.</summary>
        public static event Action FrameStarted;
        /// <summary>Raised each frame after Update and coroutines, before LateUpdate.</summary>
        public static event Action UpdateFinished;
        /// <summary>Raised by Reset: libraries clear their static state.</summary>
        public static event Action Resetting;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<(Object obj, float at)> pendingDestroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        static bool booted;

        /// <summary>Runs the [RuntimeInitializeOnLoadMethod] methods of the given assemblies, as the player does at launch.</summary>
        public static void Boot(params Assembly[] assemblies)
        {
            if (booted) return;
            booted = true;
            var methods = assemblies.SelectMany(a => a.GetTypes()).SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Select(m => (m, a: m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>())).Where(x => x.a != null).ToList();
            foreach (var phase in new[] { RuntimeInitializeLoadType.SubsystemRegistration, RuntimeInitializeLoadType.AfterAssembliesLoaded, RuntimeInitializeLoadType.BeforeSplashScreen, RuntimeInitializeLoadType.BeforeSceneLoad, RuntimeInitializeLoadType.AfterSceneLoad })
                foreach (var (m, _) in methods.Where(x => x.a.loadType == phase)) m.Invoke(null, null);
        }

        /// <summary>Advances one frame by deltaTime seconds (scaled by Time.timeScale).</summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.unscaledDeltaTime = deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += deltaTime;
            // This advances by the simulated step, not the wall clock as in Unity, so a frame
            // stepped with 1/60 adds exactly 1/60 whatever time really passed.
            Time.realtimeSinceStartup += deltaTime;
            Time.frameCount++;
            SceneManager.ProcessPendingLoads();
            FrameStarted?.Invoke();

            foreach (var b in Snapshot()) if (!b.started && Runs(b)) { b.started = true; RunStart(b); }

            if (Time.timeScale > 0f)
            {
                Time.inFixedTimeStep = true;
                // There is no cap on catch-up steps, unlike Unity, where Time.maximumDeltaTime
                // limits them; a Step of 1 second with fixedDeltaTime 0.02 runs 50 FixedUpdates.
                while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
                {
                    Time.fixedTime += Time.fixedDeltaTime;
                    var dt = Time.deltaTime;
                    // During FixedUpdate only deltaTime changes, and Time.time keeps the frame's
                    // value; Unity returns fixedTime there.
                    Time.deltaTime = Time.fixedDeltaTime;
                    foreach (var b in Snapshot()) if (b.started && Runs(b)) Send(b, "FixedUpdate", null);
                    Time.deltaTime = dt;
                }
                Time.inFixedTimeStep = false;
            }

            foreach (var b in Snapshot()) if (b.started && Runs(b)) Send(b, "Update", null);

            foreach (var b in Snapshot()) foreach (var c in b.coroutines.ToList()) c.Tick(false);
            UpdateFinished?.Invoke();
            foreach (var b in Snapshot()) if (b.started && Runs(b)) Send(b, "LateUpdate", null);
            foreach (var b in Snapshot()) foreach (var c in b.coroutines.ToList()) c.Tick(true);

            foreach (var d in pendingDestroys.ToList())
            {
                if (d.at > Time.time + 1e-5f) continue;
                pendingDestroys.Remove(d);
                if (d.obj) DestroyNow(d.obj);
            }
        }

        /// <summary>Runs frames until the given (scaled) seconds have passed.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            int frames = Mathf.CeilToInt(seconds / deltaTime - 1e-4f);
            for (int i = 0; i < frames; i++) Step(deltaTime);
        }

        /// <summary>
        /// Stand-in only: assets built in code, then loaded as the player loads saved assets: each gets OnDisable,
        /// then OnEnable, with its fields (and references to the other assets) already in place.
        /// </summary>
        public static void LoadAsAssets(params ScriptableObject[] assets)
        {
            foreach (var asset in assets) Send(asset, "OnDisable", null);
            foreach (var asset in assets) Send(asset, "OnEnable", null);
        }

        /// <summary>Destroys every object and clears time, scenes, Resources and the libraries' static state.</summary>
        public static void Reset()
        {
            // OnDestroy handlers may build new objects (a singleton's Instance): those go in the next pass.
            for (int pass = 0; pass < 5 && objects.Any(o => !o.destroyed); pass++)
                foreach (var go in objects.ToList()) if (go) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            pendingDestroys.Clear();
            Time.time = Time.unscaledTime = Time.realtimeSinceStartup = Time.fixedTime = 0f;
            Time.deltaTime = Time.unscaledDeltaTime = 0f;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            // Every run after a reset draws the same numbers.
            Random.InitState(0);
            Resources.Clear();
            SceneManager.ResetScenes();
            Application.ResetState();
            Resetting?.Invoke();
        }

        static List<MonoBehaviour> Snapshot() => behaviours.ToList();
        static bool Runs(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        internal static IEnumerable<GameObject> LiveObjects() => objects.Where(g => !g.destroyed);
        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
                return LiveObjects().Where(g => includeInactive || g.activeInHierarchy).Cast<Object>().ToList();
            return LiveObjects().Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)
                    && (includeInactive || !(c is Behaviour b) || b.enabled)).Cast<Object>().ToList();
        }

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void OnAdded(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (c.gameObject.activeInHierarchy) OnActivated(c);
        }

        internal static void OnActivated(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake", null);
            }
            if (c is Behaviour b && b.enabled && !b.enabledFired && b.gameObject.activeInHierarchy)
            {
                b.enabledFired = true;
                Send(c, "OnEnable", null);
            }
        }

        internal static void OnDeactivated(Component c)
        {
            if (c is Behaviour b && b.enabledFired)
            {
                b.enabledFired = false;
                Send(c, "OnDisable", null);
            }
            if (c is MonoBehaviour mb && !mb.gameObject.activeInHierarchy) mb.StopAllCoroutines();
        }

        static void RunStart(MonoBehaviour b)
        {
            var m = FindMethod(b.GetType(), "Start", 0);
            if (m == null) return;
            try
            {
                var result = m.Invoke(b, null);
                if (result is System.Collections.IEnumerator e) b.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException, b); }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj is ScriptableObject && t <= 0f) { DestroyNow(obj); return; }
            pendingDestroys.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    var hierarchy = go.transform.SelfAndDescendants().Reverse().Select(t => t.gameObject).ToList();
                    // As in Unity, every component of the hierarchy gets OnDisable/OnDestroy while all are still reachable; they are gone only after.
                    foreach (var c in hierarchy.SelectMany(g => g.components).ToList()) SendDestroy(c);
                    foreach (var g in hierarchy)
                    {
                        foreach (var c in g.components.ToList()) DestroyComponent(c, false);
                        g.destroyed = true;
                        objects.Remove(g);
                    }
                    go.transform.DetachFromParent();
                    break;
                case Transform tr:
                    DestroyNow(tr.gameObject);
                    break;
                case Component c:
                    DestroyComponent(c);
                    c.gameObject?.RemoveComponent(c);
                    break;
                default:
                    obj.destroyed = true;
                    obj.OnDestroyedByEngine();
                    break;
            }
        }

        static void SendDestroy(Component c)
        {
            if (c.destroyed || c.gameObject.isAsset) return;
            OnDeactivated(c);
            if (c.awoken) Send(c, "OnDestroy", null);
        }

        static void DestroyComponent(Component c, bool send = true)
        {
            if (c.destroyed) return;
            if (send) SendDestroy(c);
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                behaviours.Remove(mb);
            }
            c.OnDestroyedByEngine();
        }

        /// <summary>Application-wide messages (OnApplicationQuit, OnApplicationFocus ...) to every live behaviour.</summary>
        internal static void SendToAll(string message, object arg)
        {
            foreach (var b in Snapshot()) if (!b.destroyed) Send(b, message, arg);
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (methodCache.TryGetValue(key, out var found)) return found;
            MethodInfo m = null;
            for (var t = type; t != null && m == null && t != typeof(Object); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length == args);
            if (m == null && args == 1)
                m = FindMethod(type, name, 0);
            methodCache[key] = m;
            return m;
        }

        /// <summary>Calls a message method by name as Unity does (any visibility); exceptions are logged. Returns whether a receiver was found.</summary>
        internal static bool Send(Object target, string message, object arg)
        {
            var m = FindMethod(target.GetType(), message, arg != null ? 1 : 0) ?? (arg == null ? FindMethod(target.GetType(), message, 1) : null);
            if (m == null) return false;
            try
            {
                var ps = m.GetParameters();
                m.Invoke(target, ps.Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException, target); }
            return true;
        }
    }
}
