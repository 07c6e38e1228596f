/*
 * Sets enabled on a list of Behaviours to match the condition result.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.Blackboards
{
    public class OnConditionSetBehaviourEnabled : ConditionListenerBase
    {
        /// <summary>
        /// Typed as Behaviour, so built-in components such as Animator or Camera can be listed as
        /// well as script components.
        /// </summary>
        public Behaviour[] targets;

        protected override void OnIsDown(bool isFirstTime = false)
        {
            SetToggle(false);
        }

        protected override void OnIsUp(bool isFirstTime = false)
        {
            SetToggle(true);
        }

        private void SetToggle(bool value)
        {
            foreach (var t in targets)
            {
                t.enabled = value;
            }
        }
    }
}
