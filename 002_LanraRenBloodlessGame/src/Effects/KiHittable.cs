/*
 * Reacts to Ki attack hitboxes, whether they touch it or ping it, invoking OnHitEvent when the
 * hitbox carries the required tag and OnRequirementFailed otherwise.
 */
using JammerTools.Common;
using LanraRen.BloodlessGame.Combat;
using LanraRen.Common.Interactables;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.Effects
{
    public class KiHittable : ObjectCheck<KiAttackHitbox>, ITriggerProvider
    {
        public string tagRequirement;
        public UnityEvent OnHitEvent;
        public UnityEvent OnRequirementFailed;

        public override void OnAwake()
        {
        }

        protected override void OnPingFrom(KiAttackHitbox target)
        {
            OnTriggered(target);
        }

        protected override void OnTriggered(KiAttackHitbox target)
        {
            // Hitboxes limited to enemies, or with hits disabled, produce neither event.
            if (target.enemiesOnly) return;
            if (!target.HitDisabled)
            {
                if (CheckTagMatches(target))
                {
                    OnHitEvent.Invoke();
                }
                else
                {
                    OnRequirementFailed.Invoke();
                }
            }
        }

        private bool CheckTagMatches(KiAttackHitbox target)
        {
            // An empty requirement lets every hitbox through.
            if(string.IsNullOrEmpty(tagRequirement))
            {
                return true;
            }

            return target.HasTag(tagRequirement);
        }

        /// <summary>
        /// Triggers fed from this component fire only on successful hits.
        /// </summary>
        public UnityEvent Trigger => OnHitEvent;
    }
}
