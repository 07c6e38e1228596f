/*
 * Relays the scene manager's WillRespawn event to an inspector-wired UnityEvent, which is also
 * exposed as the ITriggerProvider trigger.
 */
using LanraRen.Basics;
using UnityEngine;
using UnityEngine.Events;

using JammerTools.Common;

namespace LanraRen.GameStructure
{
    public class SceneRespawnListener : MonoBehaviour, ITriggerProvider
    {
        public UnityEvent WillRespawnEvent;
        private MonoSceneManager sceneManager;

        public UnityEvent Trigger => WillRespawnEvent;

        void Start()
        {
            sceneManager = MonoSingleton<MonoSceneManager>.Instance;
            sceneManager.WillRespawn += WillRespawnEvent.Invoke;
        }

        private void OnDestroy()
        {
            if (sceneManager != null)
            {
                // The same method group unsubscribes because delegates from one method on one
                // target compare equal; the null check covers a destroy before Start.
                sceneManager.WillRespawn -= WillRespawnEvent.Invoke;
            }
        }
    }
}
