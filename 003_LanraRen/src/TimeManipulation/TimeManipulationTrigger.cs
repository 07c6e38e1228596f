/*
 * Requests a temporary time-scale modifier from TimeManipulationController after an optional
 * delay, ignoring further Fire calls until the controller reports it finished. When lastUseVar is
 * set it stores each use's time, and a use within lowerResetTime of the previous one gets a
 * shortened duration.
 */
using JammerTools.Common;
using LanraRen.Basics;
using LanraRen.Blackboards;
using UnityEngine;

namespace LanraRen.TimeManipulation
{
    public class TimeManipulationTrigger : MonoBehaviour
    {
        public float multiplier = 0.3f;
        public float realTimeDuration = 0.2f;
        public float faloffStart = 1f;
        public float delay;

        public float lowerResetTime = 1f;
        public float lowerMultiplier = 0.5f;
        public FloatVariable lastUseVar;

        private bool isRunning;

        public void Fire()
        {
            // Disabled or inactive triggers do nothing and queue no later run.
            if (!enabled || !gameObject.activeInHierarchy)
            {
                return;
            }
            
            if (!isRunning)
            {
                isRunning = true;
                Wait.ForSecondsThenDo(delay, () =>
                {
                    var duration = GetDuration();
                    TimeManipulationController.Instance.AddModifier(multiplier, duration, faloffStart, Finished);

                    if (lastUseVar != null)
                    {
                        lastUseVar.Value = Time.time;
                    }
                });
            }
        }

        private float GetDuration()
        {
            if (lastUseVar == null)
            {
                return realTimeDuration;
            }

            if (Time.time - lastUseVar.Value < lowerResetTime)
            {
                // With the defaults, a use 0.6 s after the last one gets 0.5 × 0.2 = 0.1 s instead
                // of 0.2 s.
                return lowerMultiplier * realTimeDuration;
            }
            else
            {
                return realTimeDuration;
            }
        }

        private void Finished()
        {
            isRunning = false;
        }
    }
}
