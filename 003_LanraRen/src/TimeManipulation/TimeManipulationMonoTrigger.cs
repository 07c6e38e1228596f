/*
 * Applies a temporary time-scale modifier when triggered, after an optional delay, and ignores
 * further triggers until that modifier's callback reports it finished.
 */
using JammerTools.Common;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LanraRen.TimeManipulation
{
    public class TimeManipulationMonoTrigger : MonoTrigger
    {
        public float multiplier = 0.3f;
        public float realTimeDuration = 0.2f;
        /// <summary>
        /// The default of 1 gives a falloff window of duration × 0 = 0 seconds.
        /// </summary>
        public float faloffStart = 1;
        public float delay;
        
        private bool isRunning;
        
        protected override void OnTriggered()
        {
            if (!enabled || !gameObject.activeInHierarchy)  return;
            if (!isRunning)
            {
                // Set before the delay, so triggers that arrive during the wait are also ignored.
                isRunning = true;
                Wait.ForSecondsThenDo(delay, () =>
                {
                    TimeManipulationController.Instance.
                        AddModifier(multiplier, realTimeDuration, faloffStart, Finished);
                });
            }
        }

        private void Finished()
        {
            isRunning = false;
        }
    }
}
