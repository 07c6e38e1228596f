/*
 * Basic step component nodes for aiming, firing id triggers, on-demand prep and prep effects.
 * PrepEffectsStepComponentNode does the most work. It copies its settings into a
 * FirePrepEffectsStepComponent.Parameters and adds to its fixed extra duration the minimum
 * duration of a prep step linked through dynamicDurationRef. That prep step is reached either
 * directly or through a preset step's first prep.
 */
using LanraRen.BloodlessGame.XNode;
using LanraRen.Common.Xnode;
using UnityEngine;
using UnityEngine.Serialization;
using XNode;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [NodeSubcategory("Basics")]
    public class AttackAimStepComponentNode : SingleStepComponentNode
    {
        public float aimTimeNormalized;

        protected override HitActionStepComponentBase BuildComponent()
        {
            // The second argument is always true for components built here.
            return new AttackAimStepComponent(aimTimeNormalized, true);
        }
    }

    [NodeSubcategory("Basics")]
    public class FireIdTriggerStepComponentNode : SingleStepComponentNode
    {
        public FireIdTriggerStepComponent.Parameters parameters;
        protected override HitActionStepComponentBase BuildComponent()
        {
            return new FireIdTriggerStepComponent(parameters);
        }
    }

    [NodeSubcategory("Basics")]
    public class OnDemandPrepComponentNode : SingleStepComponentNode
    {
        public OnDemandPrepStepComponent.Parameters parameters;

        protected override HitActionStepComponentBase BuildComponent()
        {
            return new OnDemandPrepStepComponent(parameters);
        }
    }

    [NodeSubcategory("Basics")]
    public class PrepEffectsStepComponentNode : SingleStepComponentNode
    {
        /// <summary>
        /// Range limits inspector input for the normalized values to 0 through 1.
        /// </summary>
        [Range(0, 1)] public float start = 1f;
        /// <summary>
        /// FormerlySerializedAs lets data saved under the older names "duration" and "cancelIfHit"
        /// load into the renamed fields.
        /// </summary>
        [FormerlySerializedAs("duration"), Range(0, 1)] public float normalizedDuration = 1f;
        public float startFixedOffset = 0;
        [SerializeField] private float extraFixedDuration;
        public bool allowOverflow = true;
        public bool isHeavy;
        [FormerlySerializedAs("cancelIfHit")] public bool cancelIfHitPlayer;

        [Output]
        public AttackNodeConnections.AttackPropertyConnection dynamicDurationRef;

        [Range(0, 1)] public float criticalStart = 0.8f;

        /// <summary>
        /// For example, an extraFixedDuration of 0.25 with a linked prep whose minDuration is 0.5
        /// gives 0.75. With no link, or no minDuration, the result is just 0.25.
        /// </summary>
        public float ExtraFixedDuration => extraFixedDuration + (CalculateDynamicExtraDuration() ?? 0f);

        private float? CalculateDynamicExtraDuration()
        {
            // A preset step node on the port takes priority. If it has no preset, the port is
            // checked for a direct PrepHitStepNode instead.
            var owner = this.GetOutput<PresetActionStepNode>(nameof(dynamicDurationRef));

            var preset = owner?.GetAttackPreset();
            if (preset != null)
            {
                var prepNode = preset.GetFirstPrep();
                // The result is null when the preset has no first prep or that prep has no basic
                // parameters.
                return prepNode != null ? prepNode.basicParameters?.minDuration : null;
            }
            else
            {
                var prepNode = this.GetOutput<PrepHitStepNode>(nameof(dynamicDurationRef));
                return prepNode != null ? prepNode.basicParameters?.minDuration : null;
            }
        }

        /// <summary>
        /// Critical effects follow isHeavy and cannot be switched on separately.
        /// </summary>
        public bool criticalEnabled => isHeavy;
        public bool customCriticalStart = false;

        /// <summary>
        /// ExtraFixedDuration is evaluated here, so the linked prep's duration is read at the
        /// moment the component is built.
        /// </summary>
        protected override HitActionStepComponentBase BuildComponent()
        {
            return new FirePrepEffectsStepComponent(new FirePrepEffectsStepComponent.Parameters()
            {
                start = this.start,
                startFixedOffset = this.startFixedOffset,
                normalizedDuration = this.normalizedDuration,
                extraFixedDuration = ExtraFixedDuration,
                allowOverflow = this.allowOverflow,
                isHeavy = this.isHeavy,
                cancelIfHit = this.cancelIfHitPlayer,
                criticalEnabled = this.criticalEnabled,
                customCriticalStart = this.customCriticalStart,
                criticalStart = this.criticalStart
            });
        }
    }
}
