/*
 * Knocks back and stuns an enemy for a set time. Begin applies a zero multiplier to StaggerArmor
 * and plays the knockback animation. If a ball is active, it aims away from the ball and waits for
 * the ball's destroyed event before the knockback; otherwise the knockback runs at once. The
 * stopwatch starts at the knockback, so the stagger time counts from then. Once that time passes,
 * Update fires the recover trigger and plays the recover animation, if there is one, before
 * resetting. End releases the direction lock and removes the modifier.
 */
using LanraRen.BloodlessGame.Combat;
using LanraRen.Common.Animation;
using LanraRen.Common.Movement;
using LanraRen.Common.Timers;
using LanraRen.Common.Utils;
using System;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    /// <summary> Enemy states that is applied when hit by the ball and stunned </summary>
    public class EnemyStaggerState : EnemyState
    {
        private Vector3 direction;
        private float distance;
        private float stagger;
        private float? speedOverride;
        private bool showWeapon;
        private readonly bool invulnerable;

        public override bool IsInvulnerableState => invulnerable;
        public override bool AnimationsLocked => true;
        public override bool ShoveDisabled => true;

        /// <summary>
        /// Stagger without movement: with zero direction and distance, DoKnockback only starts the
        /// stopwatch.
        /// </summary>
        public EnemyStaggerState(float stagger) : this(new Vector3(0, 0, 0), 0, stagger) { }

        private Stopwatch stopwatch = Stopwatch.CreateStopped();

        public EnemyStaggerState(Vector3 direction, float distance, float stagger, float? speedOverride = null, bool showWeapon = false, bool invulnerable = false)
        {
            this.direction = direction;
            this.distance = distance;
            this.stagger = stagger;
            this.speedOverride = speedOverride;
            this.showWeapon = showWeapon;
            this.invulnerable = invulnerable;
        }

        public override bool LockDirection => true;


        protected override void Begin()
        {
            AddStatModifier();
            PlayAnimation();
            if (Context.ActiveBall)
            {
                // An active ball overrides the constructor direction with the unit vector from the
                // ball to the body.
                direction = (Body.transform.position - Context.ActiveBall.transform.position).normalized;
                Context.ActiveBall.destroyedEvent.AddListener(DoKnockback);
            }
            else
            {
                DoKnockback();
            }

            // Facing is locked opposite the knockback, toward where the hit came from.
            Context.LockCustomDirection(-direction);
        }

        protected override void End()
        {
            Context.OnStaggerEnd();
            Context.DisableDirectionLock();
            RemoveStatModifier();
        }

        private void AddStatModifier()
        {
            // The modifier is keyed by this state, which matches the RemoveModifier call in End.
            Body.statsHolder.AddModifier("StaggerArmor", this, StatModifier.Multiplicative(0));
        }

        private void RemoveStatModifier()
        {
            Body.statsHolder.RemoveModifier("StaggerArmor", this);
        }

        private void PlayAnimation()
        {
            if (Body.animationParameters.loopKnockback)
            {
                Context.Body.animationPlayer.PlayLooped(GetAnimationId(), () => { });
            }
            else
            {
                Body.animationPlayer.PlayOnce(GetAnimationId(), () => { });
            }
        }

        private string GetAnimationId()
        {
            return showWeapon ? Body.animationParameters.armedKnockback : Body.animationParameters.knockback;
        }

        private void DoKnockback()
        {
            stopwatch.Restart();
            if (distance > 0)
            {
                StartDash();
            }
        }

        private void StartDash()
        {
            // Without a speed override, the body's disarm knockback speed is used.
            Context.Body.seeker.PerformDash(direction, distance, speedOverride ?? Body.DisarmKnockbackSpeed, OnDashOver, Body.pushedCurve, false);
        }

        private void OnDashOver()
        {
            // The dash can end after the state has been left, so the seeker target is cleared only
            // while this state is still active.
            if (IsActive)
            {
                Context.Body.seeker.Target = null;
            }
        }

        public override void Update()
        {
            if (stopwatch.ElapsedSeconds > stagger)
            {

                Context.Body.IdTriggerContext.FireTrigger("stagger-recover");
                AnimateRecoverIfHasIt(DoStateReset);
            }
        }

        private void AnimateRecoverIfHasIt(Action callback)
        {
            var animId = Context.Body.animationParameters.recoverAnimation;
            var animPlayer = Context.Body.animationPlayer;
            if (!string.IsNullOrEmpty(animId) && animPlayer.HasAnimation(animId))
            {
                animPlayer.PlayOnce(animId, callback);
            }
            else
            {
                callback();
            }
        }

        public override CounterContext OnCounteredBy(ICountererUnit target, bool isCritical)
        {
            // Countering a staggered enemy is not supported, and this throws
            // InvalidOperationException.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Movement state changes are ignored while staggered.
        /// </summary>
        public override void OnMoveStateChanged()
        {
        }
    }
}
