/*
 * Plays the counter that follows a successful dash. Each countered hit grants stamina and energy,
 * the leftover dash runs out, the body turns toward the first target and the disarm animation
 * plays. Counters that land during the state are collected into one list. They are all finished at
 * the animation keyframe, or one frame after arriving if the keyframe has already passed. The
 * state resets itself once the animator fires the "counter-end" trigger.
 */
using System;
using JammerTools.Common;
using LanraRen.BloodlessGame.Combat;
using LanraRen.Common.Timers;
using LanraRen.Common.Utils;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public class PlayerCounterState : PlayerActionStateBase
    {
        /// <summary>
        /// Every counter handled by this state. The constructor adds the first one, so firstCounter
        /// always has an entry to read.
        /// </summary>
        private List<CounterContext> counters = new List<CounterContext>();
        private CounterContext firstCounter => counters[0];

        /// <summary>
        /// Seconds of dash left when the counter landed; the body keeps moving until this much time
        /// has passed in this state.
        /// </summary>
        private float remainingDash;
        private bool dashing;
        private bool firedKeyframe;
        private JammerTools.Common.Timer stopTimer;
        private bool counterEnded;
        private HashSet<string> tags;

        public override bool IsCounterActive => !counterEnded;
        public override bool HasCounterTag(string tag) => tags.Contains(tag);
        /// <summary>
        /// Acting is allowed only once the keyframe has fired.
        /// </summary>
        public override bool CanAct => firedKeyframe;

        public PlayerCounterState(CounterContext result, HashSet<string> tags, float remainingDash = 0f)
        {
            if (remainingDash > 0f) Debug.Log($"Counter Dash {remainingDash}");
            this.tags = tags;
            this.counters.Add(result);
            this.remainingDash = remainingDash;
        }

        protected override void Begin()
        {
            Body.idTrigger.Register("counter-end", OnCounterEnd);
            stopTimer = JammerTools.Common.Timer.CreateStopped();
            dashing = remainingDash > 0f;

            FireCounterEffects(firstCounter);

            RunCounterAnimation();
        }


        public override void Update()
        {
            if (dashing) UpdateMovement();
            if (stopTimer.Stopped && !dashing && firedKeyframe) stopTimer = JammerTools.Common.Timer.CreateAndStart();

            // counterEnded is set by the "counter-end" trigger; the reset itself happens here in
            // Update rather than inside that callback.
            if(counterEnded) ResetState();
        }

        protected override void End()
        {
            Body.idTrigger.Remove("counter-end", OnCounterEnd);
            // If the state is left before the keyframe, the keyframe logic still runs, so every
            // collected counter is finished and reported.
            if(!firedKeyframe) OnCounterKeyframe();
        }

        private void OnCounterEnd()
        {
            counterEnded = true;
        }

        public override void OnCounterKeyframe()
        {
            firedKeyframe = true;
            FireKeyframeVfx();
            // Counters are finished and reported to the context in the order they arrived.
            foreach (var counter in counters)
            {
                counter.FinishCounter();
                Context.OnCounterFinished(counter);
            }
        }

        public override void OnCountered(CounterContext counterContext)
        {
            FireCounterEffects(counterContext);
            counters.Add(counterContext);

            if (firedKeyframe)
            {
                // Counters that arrive after the keyframe are finished one frame later, because
                // the keyframe will not fire again.
                Wait.OneFrameThenDo(() =>
                {
                    counterContext.FinishCounter();
                    Context.OnCounterFinished(counterContext);
                });
            }
        }

        private void FireCounterEffects(CounterContext result)
        {
            // Cases are checked in priority order: partial, projectile, stun, critical, regular.
            // Example: a critical counter on a stun hitbox takes the stun branch and gets the
            // regular trigger, staminaHitFill and energyHitFillStun, not the perfect rewards.
            Body.idTrigger.FireTrigger("counter-any");
            if (result.partial)
            {
                Body.idTrigger.FireTrigger("counter-partial");
                Body.stamina.Recover(Context.Configs.staminaHitFill);
                Body.triggers.DashHitPartial.Invoke();
            }
            else if (result.hitbox.IsProjectile)
            {
                Body.idTrigger.FireTrigger("counter-projectile");
                // Projectile counters refill stamina fully only while the configured variable is
                // up; otherwise they give the normal fill. This branch grants no energy.
                if (Context.Configs.projectileMaxStaminaRecoverVariable.IsUp) Body.stamina.RecoverToMax();
                else Body.stamina.Recover(Context.Configs.staminaHitFill);
                Body.triggers.DashHit.Invoke();
            }
            else if (result.hitbox.isStunHitbox)
            {
                Body.idTrigger.FireTrigger("counter-regular");
                Body.stamina.Recover(Context.Configs.staminaHitFill);
                Body.energy.Recover(Context.Configs.energyHitFillStun);
                Body.triggers.DashHit.Invoke();
            }
            else if (result.critical)
            {
                Body.idTrigger.FireTrigger("counter-perfect");
                Body.stamina.RecoverToMax();
                // The base energy amount is passed through the EnergyHitFillModifier stat before
                // it is granted.
                Body.energy.Recover(Body.stats["EnergyHitFillModifier"].ApplyAsModifiers(Context.Configs.energyHitFillPerfect));
                Body.triggers.DashHitPerfect.Invoke();
            }
            else
            {
                Body.idTrigger.FireTrigger("counter-regular");
                Body.stamina.Recover(Context.Configs.staminaHitFill);
                Body.energy.Recover(Body.stats["EnergyHitFillModifier"].ApplyAsModifiers(Context.Configs.energyHitFill));
                Body.triggers.DashHit.Invoke();
            }
        }

        private void FireKeyframeVfx()
        {
            // The effect is chosen over all counters, with partial first: one partial counter
            // selects the partial effect even if another counter was critical.
            if (counters.Any(c => c.partial))
            {
                Body.idTrigger.FireTrigger("counter-kf-partial");
                Body.triggers.PartialDashKeyframe.Invoke();
            }
            else if (counters.Any(c => c.critical))
            {
                Body.idTrigger.FireTrigger("counter-kf-perfect");
                Body.triggers.PerfectDashHitKeyframe.Invoke();
            }
            else
            {
                Body.idTrigger.FireTrigger("counter-kf-regular");
                Body.triggers.DashHitKeyframe.Invoke();
            }
        }

        private void UpdateMovement()
        {
            // The velocity carried over from the dash is left untouched until time in this state
            // exceeds the leftover dash time, then the body stops.
            if (TimeInState > remainingDash)
            {
                Body.rb.velocity = Vector2.zero;
                dashing = false;
            }
        }

        private void RunCounterAnimation()
        {
            Vector2 lookDirection = Context.DashDirection;
            var counter = firstCounter.hitbox;
            // Facing points at the first target unless the hitbox is a loose part and the dash had
            // a direction, in which case the dash direction is kept. The target point is the
            // hitbox itself when overrideOwnerPivotForAnimation is set, otherwise the countered
            // unit.
            if (!counter.isLoosePart || Context.DashDirection.magnitude == 0) {
                lookDirection = ((counter.overrideOwnerPivotForAnimation ? counter.transform.position : firstCounter.counteredUnit.Transform.position) - Body.transform.position).normalized;
            }
            // True when the new look direction points away from the old one (negative dot
            // product).
            var flipped = (Vector2.Dot(lookDirection, Body.LookVector) < 0f);
            Body.LookVector = lookDirection;
            Body.UpdateBodyFlip();
            // Clears any aim rotation so the disarm plays from an unrotated base pivot.
            Body.baseRotationPivot.rotationTarget = 0f;
            // The clip is played one frame later, using the reversed version when the facing
            // turned around.
            Wait.OneFrameThenDo(() =>
            {
                if (flipped) Body.animator.Play("disarm-reverse");
                else Body.animator.Play("disarm");
            });
        }
    }
}
