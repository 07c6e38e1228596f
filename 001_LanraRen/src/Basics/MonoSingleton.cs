namespace LanraRen.Basics
{
    using UnityEngine;

    public abstract class MonoSingleton : MonoBehaviour
    {
        #region FIELDS

        //Used to know which singletons need to be refreshed
        protected static int GlobalResetIndex;
        /// <summary>
        /// Stamped with GlobalResetIndex when built; a lower value means the instance predates the
        /// last reset.
        /// </summary>
        protected int _resetIndex;

        #endregion

        #region INITIALIZING

        /// <summary>
        /// Recreates whichever parent is missing, so parents destroyed by a reset or scene load are
        /// rebuilt lazily on the next build.
        /// </summary>
        protected static void CheckParentsInitialized()
        {
            if (SceneSingletonsParent == null)
            {
                Debug.Log("Created Singleton parent");
                // The scene parent is not marked DontDestroyOnLoad, so it and its children die
                // with the scene.
                SceneSingletonsParent = new GameObject("[SINGLETONS - SCENE]").transform;
            }

            if (GameSessionSingletonsParent == null)
            {
                var parent = new GameObject("[SINGLETONS - GAME]");
                DontDestroyOnLoad(parent);
                GameSessionSingletonsParent = parent.transform;
            }

            if (ApplicationSingletonsParent == null)
            {
                var parent = new GameObject("[SINGLETONS - APPLICATION]");
                DontDestroyOnLoad(parent);
                ApplicationSingletonsParent = parent.transform;
            }
        }

        #endregion

        #region SESSIONS

        protected static Transform SceneSingletonsParent { get; private set; }
        protected static Transform GameSessionSingletonsParent { get; private set; }
        protected static Transform ApplicationSingletonsParent { get; private set; }

        public static void ResetsSession()
        {
            Debug.Log("SINGLETONS RESET");
            // Incrementing first makes every non-Application instance stale even if its parent
            // object was already gone.
            GlobalResetIndex++;
            if (MonoSingleton.SceneSingletonsParent != null)
            {
                // Destroy is deferred to end of frame, so the old objects still exist briefly
                // while the parent references are already cleared.
                Destroy(SceneSingletonsParent.gameObject);
                SceneSingletonsParent = null;
            }

            if (MonoSingleton.GameSessionSingletonsParent != null)
            {
                Destroy(GameSessionSingletonsParent.gameObject);
                GameSessionSingletonsParent = null;
            }
        }

        #endregion

        #region QUITTING

        /// <summary>
        /// Once set it is never cleared, so Instance returns null and PingInstance does nothing for
        /// the rest of the run.
        /// </summary>
        protected static bool _isQuitting { get; private set; } = false;

        private void OnApplicationQuit()
        {
            _isQuitting = true;
        }

        #endregion
    }

    public abstract class MonoSingleton<T> : MonoSingleton where T : MonoSingleton<T>
    {
        protected enum Mode
        {//to say how long will this singletons live
            Scene,      //until current scene wipes it out
            GameSession,//until the whole game wipes it out
            Application,//for singletons that shouldn't even be reset when reloading game session
            // Other names subclasses use for the same three lifespans
            SceneSingleton = Scene,
            SceneScoped = Scene,
            DestroyOnSceneChange = Scene,
            Transient = Scene,
            PersistAcrossScenes = GameSession,
            Singleton = GameSession,
            Inter_Scene = GameSession,
            Local = GameSession,
            local = GameSession,
            Lifespan = GameSession,
            DontDestroyOnLoad = Application,
            GlobalDontDestroyOnLoad = Application,
        }
        protected abstract Mode InstanceMode { get; }

        #region FIELDS

        static T _instance;

        #endregion

        #region ACCESS

        public static bool HasInstance => _instance != null;
        public static T Instance
        {
            get
            {
                if (_isQuitting)
                {
                    Debug.LogError("Trying to create a singleton while quitting. This is not allowed");
                    return null;
                }

                // A reset only rebuilds instances older than the current reset index; Application
                // instances survive any reset and are reused.
                if (_instance == null || (_instance._resetIndex < GlobalResetIndex && _instance.InstanceMode != Mode.Application)) // was reset
                    BuildInstance();

                return _instance;
            }
        }

        /// <summary>
        /// Builds without returning the instance, for callers that only need it to exist.
        /// </summary>
        public static void PingInstance() //why not using Instance? because lazy building errors might happen when OnDestroy is being attached to Instance on event subscription
        {
            if (_isQuitting)
            {
                Debug.LogError("Trying to create a singleton while quitting. This is not allowed");
                return;
            }

            if (_instance == null || (_instance._resetIndex < GlobalResetIndex && _instance.InstanceMode != Mode.Application)) // was reset
                BuildInstance();
        }

        private static void BuildInstance() //FALLING BACK TO SCENE SEARCH IF _INSTANCE FAILED (this is now a bad practice)
        {
            //If null, look for instance in scene (only object that does that is non-static singleton)
            //If not null, the instance predates the last reset and its parent is being destroyed, so it is dropped
            if (_instance != null)
                _instance = null;
            else
            {
                _instance = GameObject.FindObjectOfType<T>();
                if (_instance != null)
                    _instance._resetIndex = GlobalResetIndex;
            }

            //If null, create new instance
            if (_instance == null)
            {
                GameObject singleton = new GameObject();
                _instance = singleton.AddComponent<T>();
                // Set right after AddComponent, so anything Awake reads still sees the pre-stamp
                // index.
                _instance._resetIndex = GlobalResetIndex;

                singleton.transform.parent = _instance.TransformParent;

                Debug.Log("Created Singleton: " + _instance.GetType().Name);
                _instance.gameObject.name = "Singleton - " + typeof(T).Name;
            }
        }

        private Transform TransformParent
        {
            get
            {
                MonoSingleton.CheckParentsInitialized();
                switch (InstanceMode)
                {
                    case Mode.Scene: return MonoSingleton.SceneSingletonsParent;
                    case Mode.GameSession: return MonoSingleton.GameSessionSingletonsParent;
                    case Mode.Application: return MonoSingleton.ApplicationSingletonsParent;
                    // Only reached if a new Mode value is added without a matching parent.
                    default: throw new System.NotImplementedException();
                }
            }
        }

        #endregion
    }
}
