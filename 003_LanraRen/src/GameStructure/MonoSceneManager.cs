/*
 * Persistent singleton that performs scene changes and tracks the respawn checkpoint. Each
 * transition records its kind in LatestSceneTransition, may commit or drop blackboard progress,
 * clear PortalEntrance and raise WillRespawn or WillExitSceneByPortal, then a coroutine loads the
 * scene asynchronously behind a loading popup and calls the optional callback. Checkpoints
 * register per scene; touching one saves progress and records its id and the active scene as the
 * respawn point. Unloading a scene adds a pause disable that FireSceneCreated removes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanraRen.Basics;
using LanraRen.Blackboards;
using LanraRen.Common.UI;
using LanraRen.Common.Utils;
using LanraRen.TimeManipulation;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LanraRen.GameStructure
{
    public class MonoSceneManager : MonoSingleton<MonoSceneManager>
    {
        public enum SceneTransitionMode
        {
            /// <summary>
            /// StartFromMenu and Developer below reuse the values of None and Skip, so they compare
            /// equal to them.
            /// </summary>
            None,
            Portal,
            Respawn,
            Skip,
            // A start from the menu or the editor, and a debug skip
            StartFromMenu = None,
            Developer = Skip
        }

        private string checkpointSceneName;
        private string checkpointId;

        private Dictionary<string, ICheckpoint> checkPointInstances = new Dictionary<string, ICheckpoint>();
        private BlackboardManager blackboardManager;
        private bool isFirstScene = true;

        public SceneTransitionMode LatestSceneTransition { get; private set; }
        public event Action<MonoScene> SceneStarted;
        public event Action<MonoScene> SceneCreated;
        public event Action WillExitSceneByPortal;
        public event Action WillRespawn;
        public event Action<ICheckpoint> CheckpointTouched;
        public string PortalEntrance { get; set; }
        public MonoScene CurrentScene { get; private set; }
        public string CheckpointSceneId => checkpointSceneName;
        public string CheckpointId => checkpointId;
        /// <summary>
        /// Null when no checkpoint id is set or no checkpoint with that id has registered since the
        /// last unload, for example when the saved checkpoint lies in another scene.
        /// </summary>
        public ICheckpoint CheckpointInstance => (checkpointId != null && checkPointInstances.ContainsKey(checkpointId)) ? checkPointInstances[checkpointId] : null;

        public void RegisterCheckpointInstance(ICheckpoint checkpoint)
        {
            var id = checkpoint.Id;
            // Dictionary.Add throws ArgumentException when two checkpoints in the same scene share
            // an id.
            checkPointInstances.Add(id, checkpoint);
        }

        public void OnTouchedCheckpoint(ICheckpoint checkpoint)
        {
            // Progress is committed before the checkpoint is recorded and listeners told, so
            // CheckpointTouched handlers see the committed game blackboard.
            blackboardManager.OnProgressSaved();

            checkpointId = checkpoint.Id;
            checkpointSceneName = SceneManager.GetActiveScene().name;
            CheckpointTouched?.Invoke(checkpoint);
        }

        public void FireSceneCreated(MonoScene scene)
        {
            SceneCreated?.Invoke(scene);

            // The first scene follows no unload, so it has no pause disable to remove; each later
            // scene balances the one OnSceneLeft added.
            if (!isFirstScene)
            {
                PauseController.Instance.RemovePauseDisable();
            }

            isFirstScene = false;

            this.CurrentScene = scene;
        }

        public void FireSceneStarted(MonoScene monoScene)
        {
            SceneStarted?.Invoke(monoScene);
        }

        public void GoToTitle(Action callback = null)
        {
            // Uses Respawn mode and build index 0, and neither touches blackboard progress nor
            // raises WillRespawn.
            LatestSceneTransition = SceneTransitionMode.Respawn;
            DoSceneTransition(0, callback);
        }

        public void Respawn(Action callback = null)
        {
            // Unsaved progress is dropped before WillRespawn fires, so respawn handlers see the
            // restored ephemeral values.
            blackboardManager.OnProgressLost();

            LatestSceneTransition = SceneTransitionMode.Respawn;
            PortalEntrance = "";
            WillRespawn?.Invoke();
            DoSceneTransition(respawnScene, callback);
        }

        public void RespawnWithoutLoss(Action callback = null)
        {
            // Same as Respawn but keeps ephemeral progress.
            LatestSceneTransition = SceneTransitionMode.Respawn;
            PortalEntrance = "";
            WillRespawn?.Invoke();
            DoSceneTransition(respawnScene, callback);
        }

        public void RespawnToScene(string scene, bool clearProgress = true, Action callback = null)
        {
            if (clearProgress)
            {
                blackboardManager.OnProgressLost();
            }

            LatestSceneTransition = SceneTransitionMode.Respawn;
            PortalEntrance = "";
            WillRespawn?.Invoke();

            DoSceneTransition(scene, callback);
        }

        public void SkipToScene(string scene, Action callback = null)
        {
            LatestSceneTransition = SceneTransitionMode.Skip;
            PortalEntrance = "";

            DoSceneTransition(scene, callback);
        }

        public void ExitToByPortal(string targetScene, Action callback = null)
        {
            LatestSceneTransition = SceneTransitionMode.Portal;
            // PortalEntrance keeps the caller's value, unlike the respawn, skip and spawn
            // transitions, which clear it.
            WillExitSceneByPortal?.Invoke();

            DoSceneTransition(targetScene, callback);
        }

        public void SpawnAt(string targetScene, Action callback = null)
        {
            LatestSceneTransition = SceneTransitionMode.None;
            PortalEntrance = "";
            DoSceneTransition(targetScene, callback);
        }

        private void Awake()
        {
            SceneManager.sceneUnloaded += OnSceneLeft;
            blackboardManager = BlackboardManager.Instance;

            ResetCheckpointInstances();
        }

        private void OnDestroy()
        {
            SceneManager.sceneUnloaded -= OnSceneLeft;
        }

        protected override Mode InstanceMode => Mode.PersistAcrossScenes;

        private void OnSceneLeft(Scene arg0)
        {
            PauseController.Instance.AddPauseDisable();
            // Checkpoint instances belong to the unloaded scene, so the table is replaced rather
            // than kept.
            ResetCheckpointInstances();
        }

        private void ResetCheckpointInstances()
        {
            Debug.LogFormat("Checkpoint instances reset");
            checkPointInstances = new Dictionary<string, ICheckpoint>();
        }

        public void SetSavedScene(string sceneName, string savedCheckpoint)
        {
            this.checkpointSceneName = sceneName;
            // Sets the respawn target directly, without saving blackboard progress or raising
            // CheckpointTouched.
            this.checkpointId = savedCheckpoint;
        }

        private void DoSceneTransition(int i, Action callback)
        {
            StartCoroutine(SceneTransitionCoroutine(i, callback));
        }

        private void DoSceneTransition(string sceneName, Action callback)
        {
            StartCoroutine(SceneTransitionCoroutine(sceneName, callback));
        }

        /// <summary>
        /// sceneRef is typed object so both DoSceneTransition overloads share one coroutine; an int
        /// loads by build index, a string by scene name, anything else throws.
        /// </summary>
        IEnumerator SceneTransitionCoroutine(object sceneRef, Action callback)
        {
            var loadingPopup = Popup.Spawn<LoadingScreenPopup>(true);

            Debug.Log("Starting Scene Change".WithColor(Color.magenta));

            AsyncOperation load;

            switch (sceneRef)
            {
                case int i:
                    load = SceneManager.LoadSceneAsync(i);
                    break;
                case string s:
                    load = SceneManager.LoadSceneAsync(s);
                    break;
                default:
                    throw new Exception($"Error in Scene Reference. Type {sceneRef.GetType()} is not allowed");
            }

            // Progress is polled once per frame; the popup closes and the callback runs only after
            // isDone, once the new scene has loaded.
            while (!load.isDone)
            {
                loadingPopup.SetProgress(load.progress);
                yield return null;
            }

            Debug.Log("Finished Loading Scene".WithColor(Color.magenta));

            loadingPopup.Close();

            callback?.Invoke();
        }

        /// <summary>
        /// Falls back to the current scene's name while no checkpoint has been touched or set.
        /// </summary>
        private string respawnScene => checkpointSceneName ?? SceneManager.GetActiveScene().name;
    }
}
