using LanraRen.Basics;
using UnityEngine;
using UnityEngine.Events;

using JammerTools.Common;

namespace LanraRen.GameStructure
{
    public class SceneRespawnListener : MonoBehaviour, ITriggerProvider
    {
        public UnityEvent WillRespawnEvent;
        private MonoSceneManager gameStateManager;

        public UnityEvent Trigger => WillRespawnEvent;

        void Start()
        {
            gameStateManager = MonoSingleton<MonoSceneManager>.Instance;
            // The same Invoke delegate is removed in OnDestroy, so the manager, which persists
            // across scenes, does not keep calling a destroyed listener.
            gameStateManager.WillRespawn += WillRespawnEvent.Invoke;
        }

        private void OnDestroy()
        {
            if (gameStateManager != null)
            {
                gameStateManager.WillRespawn -= WillRespawnEvent.Invoke;
            }
        }
    }
}
