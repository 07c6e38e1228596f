/*
 * Invokes the Triggers event at Start, but only when no arena fight is active and the latest scene
 * transition was StartFromMenu or Developer. Any other transition leaves the event uninvoked.
 */
using LanraRen.Basics;
using LanraRen.GameStructure;
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.Debugging
{
    public class TestFromUnityTrigger : MonoBehaviour
    {
        public UnityEvent Triggers;

        private void Start()
        {
            if (MonoSingleton<BloodlessGameStateManager>.Instance.ArenaProgress.ActiveFight != null)
                return;

            switch (MonoSingleton<MonoSceneManager>.Instance.LatestSceneTransition)
            {
                case MonoSceneManager.SceneTransitionMode.StartFromMenu:
                case MonoSceneManager.SceneTransitionMode.Developer:
                    Triggers.Invoke();
                    break;
                default:
                    return;
            }
        }
    }
}
