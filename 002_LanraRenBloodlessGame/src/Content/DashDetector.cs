/*
 * Raises OnDashDetected while a unit in this 2D trigger area has a counter, at most once every
 * half second. Enter stores the unit from the last entering collider that has one, enter and stay
 * both check it, and when that unit leaves it is cleared and the cooldown is reset.
 */
using LanraRen.BloodlessGame.Combat;
using JammerTools.Common;
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.Content
{
    public class DashDetector : MonoBehaviour
    {
        public UnityEvent OnDashDetected;

        private ICountererUnit unit;
        Timer dashedTimer;

        private void Awake()
        {
            // Infinite elapsed time makes the cooldown count as over, so the first check can fire
            // at once.
            dashedTimer = Timer.CreateWithInfiniteElapsed();
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            var unit = other.GetComponent<ICountererUnit>();

            if (unit != null)
            {
                this.unit = unit;
            }

            CheckDash();
        }
        private void OnTriggerExit2D(Collider2D other)
        {
            if (other.GetComponent<ICountererUnit>() == unit)
            {
                unit = null;
                // Resetting here lets a unit that leaves and re-enters fire straight away.
                dashedTimer = Timer.CreateWithInfiniteElapsed();
            }
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            CheckDash();
        }

        private void CheckDash()
        {
            if (unit != null && unit.HasCounter && dashedTimer.CoutdownOver)
            {
                dashedTimer.StartCountdown(0.5f);
                OnDashDetected.Invoke();
            }
        }
    }
}
