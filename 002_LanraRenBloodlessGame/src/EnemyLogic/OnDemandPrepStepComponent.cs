/*
 * Shows a prep tell when an id trigger arrives rather than at a fixed time. Begin registers
 * callbacks on the body's trigger context. An enable trigger, if set, must arrive before the main
 * trigger has any effect, and a cancel trigger, if set, clears effects. Cancel and Finish
 * unregister the same callbacks; both disable the critical state, while prep effects are cleared
 * on Cancel always and on Finish only when configured. The tell lasts an absolute time, a fraction
 * of the step or a fraction of a reference animation.
 */
using System;
using LanraRen.Common.Xnode;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic {
    public class OnDemandPrepStepComponent : HitActionStepComponentBase {
        [Serializable]
        public class Parameters {
            public enum DurationMode {
                Absolute = 0,
                FromStep = 1,
                ByReferenceAnimation = 2
            }
            
            /// <summary>
            /// Registered and removed without an empty check, unlike the two optional triggers
            /// below.
            /// </summary>
            public string trigger;
            public string cancelTrigger;
            /// <summary>
            /// When set, Fire does nothing until this trigger has arrived; when empty, the
            /// component is enabled at Begin.
            /// </summary>
            public string enableRequirementTrigger;
            
            public bool isHeavy;
            public bool cancelEffectsOnFinish;

            public DurationMode durationMode;
            public float prepDuration;
            [FromIdSet]
            public string refAnimationId;
            
            public bool criticalEnabled;
            public bool customCriticalTiming;
            /// <summary>
            /// Used only when both criticalEnabled and customCriticalTiming are set.
            /// </summary>
            public float criticalTiming;
        }

        private Parameters parameters;
        private bool enabled;

        public OnDemandPrepStepComponent(Parameters parameters) {
            this.parameters = parameters;
        }

        public override void Cancel() {
            CancelEffects();
            UnregisterCallbacks();
        }

        private void CancelEffects() {
            step.User.CancelPrepEffects();
            step.User.DisableCritical();
        }

        public override void Finish() {
            if (parameters.cancelEffectsOnFinish) {
                step.User.CancelPrepEffects();
            }
            step.User.DisableCritical();
            UnregisterCallbacks();
        }

        public override void Begin() {
            RegisterCallbacks();
            if (string.IsNullOrEmpty(parameters.enableRequirementTrigger)) {
                Enable();
            }
        }

        private void Enable() {
            enabled = true;
        }

        private void RegisterCallbacks() {
            step.User.Body.IdTriggerContext.Register(parameters.trigger, Fire);
            if (!string.IsNullOrEmpty(parameters.cancelTrigger)) {
                step.User.Body.IdTriggerContext.Register(parameters.cancelTrigger, CancelEffects);
            }
            if (!string.IsNullOrEmpty(parameters.enableRequirementTrigger)) {
                step.User.Body.IdTriggerContext.Register(parameters.enableRequirementTrigger, Enable);
            }
        }
        private void UnregisterCallbacks() {
            step.User.Body.IdTriggerContext.Remove(parameters.trigger, Fire);
            if (!string.IsNullOrEmpty(parameters.cancelTrigger)) {
                step.User.Body.IdTriggerContext.Remove(parameters.cancelTrigger, CancelEffects);
            }
            if (!string.IsNullOrEmpty(parameters.enableRequirementTrigger)) {
                step.User.Body.IdTriggerContext.Remove(parameters.enableRequirementTrigger, Enable);
            }
        }

        protected void Fire() {
            // enabled is never reset, so once enabled, every arrival of the trigger shows the tell
            // again.
            if (!enabled) {
                return;
            }
            
            Debug.Log("Fired " + parameters.trigger);
            step.User.Body.callbacks.attackPreparation.Invoke();
            float duration = CalculatePrepDuration();
            // A custom timing is passed only when critical is enabled and custom timing is chosen;
            // otherwise null is passed.
            float? criticalTiming = parameters.criticalEnabled
                ? (parameters.customCriticalTiming ? parameters.criticalTiming : null)
                : null;
            step.User.ShowTell(duration, parameters.isHeavy, true, criticalTiming);
            if (parameters.criticalEnabled) {
                step.User.StartCriticalTimer(duration, criticalTiming);
            }
        }

        /// <summary>
        /// Example: prepDuration 0.5 in FromStep mode on a 3 second step gives 1.5 seconds; in
        /// ByReferenceAnimation the same 0.5 scales the named animation's duration instead.
        /// </summary>
        private float CalculatePrepDuration() {
            switch (parameters.durationMode) {
                case Parameters.DurationMode.Absolute:
                    return parameters.prepDuration;
                case Parameters.DurationMode.FromStep:
                    return parameters.prepDuration * step.Duration;
                case Parameters.DurationMode.ByReferenceAnimation:
                    return parameters.prepDuration
                                  * step.User.Body.animationPlayer.GetDuration(parameters.refAnimationId);
                default:
                    // Any unlisted mode throws.
                    throw new NotImplementedException();
            }
        }
    }
}
