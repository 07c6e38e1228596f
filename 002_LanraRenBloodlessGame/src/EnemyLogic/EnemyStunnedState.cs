/*
 * Holds an enemy stunned until its stun ends or it is countered. Begin enables the stun hitbox,
 * clears the seeker target, applies any knockback dash and faces back along it. It also plays the
 * looped stun animation and applies a zero multiplier to StaggerArmor. Update fires a one-time
 * trigger once the stun alpha passes 0.8. A counter marks the state as countered and refills
 * endurance, and from then on stun changes are ignored. Otherwise, the end of the stun plays the
 * recover animation, if there is one, before resetting.
 */
using LanraRen.BloodlessGame.Combat;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class EnemyStunnedState : EnemyState
    {
        private Vector2 knockbackDirection;
        private float distance;
        private float speed;
        private bool countered;
        private bool firedRecoveryClose;
        private bool recovering;

        public const float recoveryCloseThreshold = 0.8f;

        public override bool AnimationsLocked => true;
        /// <summary>
        /// Hitboxes are off once the enemy is countered and while the recover animation plays.
        /// </summary>
        public override bool AttackHitboxesDisabled => countered || recovering;

        public EnemyStunnedState()
        {
        }

        public EnemyStunnedState(Vector2 knockbackDirection, float knockbackDistance)
        {
            this.knockbackDirection = knockbackDirection;
            this.distance = knockbackDistance;
        }

        protected override void Begin()
        {
            Context.Body.stunHitbox.gameObject.SetActive(true);
            Context.Body.seeker.Target = null;
            Context.Body.IdTriggerContext.FireTrigger("stun-on");
            // The parameterless constructor leaves distance at zero, so no dash or direction lock
            // happens.
            if (distance > 0)
            {
                Context.Body.seeker.PerformDash(knockbackDirection, distance, Body.StunKnockbackSpeed, null, Body.pushedCurve, false);
                Context.LockCustomDirection(-knockbackDirection);
            }
            Body.callbacks.stunOn.Invoke();
            Body.animationPlayer.PlayLooped(Body.animationParameters.stun, () => { });
            AddStatModifier();
        }

        public override void Update()
        {
            // firedRecoveryClose makes the trigger fire once per stun, on the first frame that
            // StunAlpha exceeds 0.8.
            if (!firedRecoveryClose && Body.enduranceStamina.StunAlpha > recoveryCloseThreshold)
            {
                firedRecoveryClose = true;
                Context.Body.IdTriggerContext.FireTrigger("stun-recover-close");
            }
        }

        protected override void End()
        {
            Context.Body.stunHitbox.gameObject.SetActive(false);
            Body.callbacks.stunOff.Invoke();
            RemoveStatModifier();
        }

        public override CounterContext OnCounteredBy(ICountererUnit target, bool isCritical)
        {
            countered = true;
            Context.Blackboard.Set("counter-hit", true);

            Vector3 direction = CalculateHitDirection(target);

            var context = CounterContext.Common(isCritical);
            context.direction = direction;

            context.OnCounterFinished += () =>
            OnCounterHitComplete(isCritical, direction);

            // countered is already set, so OnStunChanged ignores any stun change that this refill
            // may cause.
            Context.Body.enduranceStamina.RecoverToMax();
            return context;
        }

        public override void OnStunChanged(bool stunned)
        {
            if (countered) return;

            if (!stunned)
            {
                BeginRecover();
            }
        }

        private void BeginRecover()
        {
            // With no recover animation the state resets at once, skipping the recovering flag and
            // the recover-start trigger.
            if (string.IsNullOrEmpty(Body.animationParameters.stunRecover))
            {
                Recover();
                return;
            }

            recovering = true;
            // The hitbox is turned off as soon as recovery starts, before End runs.
            Context.Body.stunHitbox.gameObject.SetActive(false);
            Context.Body.IdTriggerContext.FireTrigger("stun-recover-start");
            Body.animationPlayer.PlayOnce(Body.animationParameters.stunRecover, Recover);
        }

        private void Recover()
        {
            DoStateReset();
            Context.Body.IdTriggerContext.FireTrigger("stun-recover");
        }

        /// <summary>
        /// Staggers are ignored while stunned.
        /// </summary>
        public override void TryStagger(int power, float duration)
        {
        }

        public override void TryKnockback(int power, Vector2 direction, float distance, float stunDuration, float? speedOverride)
        {
            // Knockback moves the stunned enemy without leaving the state. Power and stun duration
            // are not used here, and unlike OnStunKnockback, facing is not locked.
            Context.Body.seeker.PerformDash(direction, distance, speedOverride ?? Body.StunKnockbackSpeed, null, Body.pushedCurve, false);
        }

        protected override void OnStunKnockback(float knockback, Vector2 knockbackDirection)
        {
            if (knockback > 0)
            {
                Context.Body.seeker.PerformDash(knockbackDirection, knockback, Body.StunKnockbackSpeed, null, Body.pushedCurve, false);
                Context.LockCustomDirection(-knockbackDirection);
            }
        }

        private void AddStatModifier()
        {
            Body.statsHolder.AddModifier("StaggerArmor", this, StatModifier.Multiplicative(0));
        }

        private void RemoveStatModifier()
        {
            Body.statsHolder.RemoveModifier("StaggerArmor", this);
        }
    }
}
