/*
 * Sets enabled on a list of MonoBehaviours to match the condition result. Unlike the
 * Behaviour-based variant, only script components can be listed here.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.Blackboards
{
    public class OnConditionSetEnabledLegacy : ConditionListenerBase
    {
        public MonoBehaviour[] targets;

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
