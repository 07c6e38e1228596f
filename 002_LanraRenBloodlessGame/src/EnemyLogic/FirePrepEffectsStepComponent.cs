/*
 * Shows an attack's preparation tell and can start a critical timer at a timed point in the step.
 * The tell length is a fraction of the step duration plus a fixed extra, clamped to the rest of
 * the step unless overflow is allowed. Freezing or cancelling removes the effects, while finishing
 * only disables the critical window, and only when overflow is off. Default builds a preset whose
 * critical start is read from a global blackboard value.
 */
using LanraRen.Blackboards;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic {
    public class FirePrepEffectsStepComponent : TimedStepComponent {
        [System.Serializable]
        public class Parameters {
            [Range(0,1)]
            public float start;
            public float extraFixedDuration;
            public float startFixedOffset;
            public bool allowOverflow;
            public bool cancelIfHit;
            public bool isHeavy;
            [Range(0,1)]
            [UnityEngine.Serialization.FormerlySerializedAs("duration'")]
            public float normalizedDuration = 1;
            
            public bool criticalEnabled = true;
            public bool customCriticalStart;
            [Range(0,1)]
            public float criticalStart = 0.8f;
        }
        
        private Parameters parameters;
        /// <summary>
        /// Global blackboard id from which Default reads the shared critical start.
        /// </summary>
        private static readonly string defaultStartId = "b3a3352cd9b78d146a3b37af95c6e085";
        private float totalDuration;
        
        private float durationMultiplier => parameters.normalizedDuration;
        /// <summary>
        /// Null passes no custom critical start to the tell and the timer.
        /// </summary>
        private float? CriticalTimeOverride => parameters.customCriticalStart ? parameters.criticalStart : null;


        public FirePrepEffectsStepComponent(Parameters parameters) {
            this.parameters = parameters;
        }

        protected override float normalizedFireTimeBase => parameters.start;
        public override float fireTimeOffset => parameters.startFixedOffset;

        protected override bool forceFire => false;

        public override void Freeze() {
            Cancel();
        }

        public override void Cancel() {
            step.User.CancelPrepEffects();
            step.User.DisableCritical();
        }

        public override void Finish() {
            if (!parameters.allowOverflow) {
                step.User.DisableCritical();
            }
        }

        protected override void OnFired() {
            // Skips the whole tell when configured to do so and the attack has already hit.
            if (parameters.cancelIfHit && step.Blackboard.Get<bool>("attack-has-hit")) {
                return;
            }
            
            step.User.Body.callbacks.attackPreparation.Invoke();
            totalDuration = durationMultiplier * step.Duration + parameters.extraFixedDuration;
            if (!parameters.allowOverflow) {
                // Without overflow the tell is capped at the time left after firing; e.g. a 2
                // second step fired at 0.5 seconds with normalizedDuration 1 gives 2, clamped to
                // 1.5.
                float untilResetFireTime = step.Duration - FireTimeAbsolute;
                totalDuration = Mathf.Clamp(totalDuration ,0, untilResetFireTime);
            }
            
            step.User.ShowTell(totalDuration, parameters.isHeavy, parameters.criticalEnabled, CriticalTimeOverride);
            if (parameters.criticalEnabled) {
                step.User.StartCriticalTimer(totalDuration, CriticalTimeOverride);
            }
        }

        /// <summary>
        /// The critical state follows isHeavy unless an override is given; start 0 and
        /// normalizedDuration 1 make the tell fire at once and span the whole step.
        /// </summary>
        public static HitActionStepComponentBase Default(bool isHeavy, bool? criticalEnabledOverride = null) {
            float defaultStart = BlackboardManager.Instance.GetValue<float>(defaultStartId);
            var parameters = new Parameters {
                isHeavy = isHeavy,
                criticalEnabled = criticalEnabledOverride ?? isHeavy,
                start = 0,
                normalizedDuration = 1,
                criticalStart = defaultStart,
            };
            return new FirePrepEffectsStepComponent(parameters);
        }
    }
}
