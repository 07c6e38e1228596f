/*
 * Fires a named id trigger at a normalized point in the step. If fireOnCancel is set, it also
 * fires on cancel when it has not fired yet. When targetOverride is set, the trigger goes to the
 * IdTriggerContext on the blackboard object of that name. If targetOverride is empty or no context
 * is found there, it goes to the user body's own context.
 */
using NPBehave;
using LanraRen.Common.IdTriggers;
using LanraRen.Common.Debugging;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class FireIdTriggerStepComponent : TimedStepComponent
    {
        [System.Serializable]
        public class Parameters
        {
            [Range(0, 1)]
            public float fireTime;
            public string id;
            public bool fireOnCancel;
            public string targetOverride;
        }

        private Parameters parameters;
        protected override float normalizedFireTimeBase => parameters.fireTime;
        protected override bool forceFire => true;

        public FireIdTriggerStepComponent(Parameters parameters)
        {
            this.parameters = parameters;
        }

        protected override void OnFired()
        {
            FindContext().FireTrigger(parameters.id);
        }

        private IdTriggerContext FindContext()
        {
            // An empty override, or an object without a context, yields null here, so the body
            // context is used.
            return GetOverrideContext() ?? step.User.Body.IdTriggerContext;
        }

        private IdTriggerContext GetOverrideContext()
        {
            if(string.IsNullOrEmpty(parameters.targetOverride))
            {
                return null;
            }

            // The entry may hold a GameObject or any MonoBehaviour. Any other value leaves
            // candidate null and trips the assert.
            var obj = step.Blackboard.Get(parameters.targetOverride);
            IdTriggerContext candidate = null;
            if (obj is GameObject go)
            {
                candidate = go.GetComponent<IdTriggerContext>();
            }
            else if (obj is MonoBehaviour mb)
            {
                candidate = mb.gameObject.GetComponent<IdTriggerContext>();
            }

            TalsaVikDebugging.Assert(candidate != null,
                $"Failed to find an IdTriggerContext in blackboard object {parameters.targetOverride} - {obj}",
                obj as Object);

            return candidate;
        }

        public override void Cancel()
        {
            // The !fired check keeps a trigger that already fired during the step from firing a
            // second time on cancel.
            if (parameters.fireOnCancel && !fired)
            {
                OnFired();
            }
        }
    }
}
