/*
 * Activates GameObjects while the condition holds and deactivates them otherwise. The targets are
 * either this object, its direct children, or a custom list.
 */
using UnityEngine;

namespace LanraRen.Blackboards
{
    public class OnConditionSetActive : ConditionListenerBase
    {
        public Target toggleTarget;
        public GameObject[] targets;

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
            switch (toggleTarget)
            {
                // A Target value outside the enum changes nothing.
                default:
                    return;
                case Target.Self:
                    // Self switches the GameObject this component sits on.
                    gameObject.SetActive(value);
                    return;
                case Target.Children:
                    SetChildren(value);
                    return;
                case Target.Custom:
                    SetTargets(value);
                    return;
            }
        }

        private void SetTargets(bool value)
        {
            // Each entry in targets must be set.
            foreach (var t in targets)
            {
                t.SetActive(value);
            }
        }

        private void SetChildren(bool value)
        {
            // Enumerating a Transform yields only its direct children, so deeper descendants
            // follow their parent's active state instead of being set themselves.
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(value);
            }
        }

        public enum Target
        {
            Self, Children, Custom
        }
    }
}
