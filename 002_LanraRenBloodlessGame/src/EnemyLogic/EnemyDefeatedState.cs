/*
 * Plays an enemy's defeat and then hands off to a flee state. Begin leaves combat, clears both
 * targets, turns off colliders and fires the defeat triggers. PerformStandardDefeat then plays the
 * react animation, runs the optional impact effects and locks facing. The flee timer starts when
 * the react animation ends, or at once when the react is not awaited or there is no react but the
 * delay is positive. Update exits to flee after FleeDelay if fleeing is enabled, and every planned
 * exit sets exitToExpectedState first.
 */
using LanraRen.Common.Timers;
using System;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class EnemyDefeatedState : EnemyState
    {
        private Vector3 direction;
        private bool wasCritical;
        private Stopwatch fleeTimer = Stopwatch.CreateStopped();
        private const float impactDashDuration = 0.5f;
        private bool performImpact;

        private NPBehave.Root farewellAttackTree;
        private bool exitToExpectedState = false;

        public EnemyDefeatedState(Vector3 direction, bool wasCritical, bool performImpact = true)
        {
            this.direction = direction;
            this.wasCritical = wasCritical;
            this.performImpact = performImpact;
        }

        public override bool LockDirection => true;
        private string ReactAnimation => wasCritical ? Body.animationParameters.defeatPerfect : Body.animationParameters.defeat;
        /// <summary>
        /// In roguelike fadeout mode the react animation is not waited for, so the flee timer
        /// starts as soon as the react animation starts.
        /// </summary>
        private bool AwaitReact => !Context.RoguelikeFadeoutFleeEnabled;
        /// <summary>
        /// Example: with roguelike fadeout and an impact the delay is 0.25 s, with fadeout and no
        /// impact it is 0, and otherwise it is the body's configured fleeDelay.
        /// </summary>
        private float FleeDelay
            => Context.RoguelikeFadeoutFleeEnabled
            ? (performImpact ? 0.25f : 0f) :
            Body.fleeParameters.fleeDelay;
        public override bool IsCombatState => false;

        protected override void Begin()
        {
            Context.SetIsInCombat(false);
            Context.TriggerDefeated();
            Body.seeker.SetTarget(null);
            Context.SetTarget(null);

            Context.SetCollidersActive(false);
            Context.Body.IdTriggerContext.FireTrigger("defeated");

            if (Context.RoguelikeFadeoutFleeEnabled)
            {
                Context.Body.IdTriggerContext.FireTrigger("defeated-rogue");
            }

            PerformStandardDefeat();
        }

        public override void Update()
        {
            if (fleeTimer.ElapsedSeconds > FleeDelay)
            {
                // When fleeing is disabled the enemy stays in this state, checked every frame,
                // until another event moves it out.
                if (Body.fleeParameters.fleeEnabled)
                {
                    ExitToFlee();
                }
            }
        }

        private void ExitToFlee()
        {
            exitToExpectedState = true;
            ExitTo(BuildFleeState(direction, wasCritical));
        }

        public override void OnPlayerHasControlChanged(bool hasControl)
        {
        }

        public override void OnMoveStateChanged()
        {
        }

        public override void OnCombatActionFinished()
        {
            exitToExpectedState = true;
            // A finished combat action also leads straight to flee, using the stored hit direction
            // and criticality.
            ExitTo(BuildFleeState(direction, wasCritical));
        }

        public override void DoDialogueMoveTo(Vector3 target, Action<bool> callback, float? speed, bool flip, string animation)
        {
            exitToExpectedState = true;
            // Releases the direction lock set in PerformStandardDefeat so the dialogue move can
            // face its own way.
            Context.DisableDirectionLock();
            base.DoDialogueMoveTo(target, callback, speed, flip, animation);
        }

        protected override void End()
        {
        }

        public override void OnObjectDestroy()
        {
            exitToExpectedState = true;
            ExitTo(new EnemyCleanupState(true));
        }

        public override void Defeat()
        {
            Debug.LogWarning("Called defeat on an enemy already defeated. This is not allowed");
        }

        private void PerformStandardDefeat()
        {
            if (!string.IsNullOrEmpty(ReactAnimation))
            {
                Context.Body.animationPlayer.PlayOnce(ReactAnimation, OnReactAnimationFinished);
                Context.Body.animationPlayer.ForceEvaulate();

                if (!AwaitReact)
                {
                    OnReactAnimationFinished();
                }
            }
            else if (FleeDelay > 0)
            {
                OnReactAnimationFinished();
            }
            else
            {
                ExitToFlee();
                return;
            }

            if (performImpact)
            {
                // PerformChainEffects is given two callbacks: one fires effects and dashes the
                // body 3 units along the hit direction over impactDashDuration, the other fires
                // effects at the ball.
                PerformChainEffects(direction, wasCritical, PerformDefeatEffects, FireChainBreakEffects);
            }

            // invertReactDirection defaults to true, so the enemy faces opposite the hit direction
            // unless the body's parameters turn it off.
            Vector3 lockDirection = Body.fleeParameters.invertReactDirection ? -direction : direction;
            Context.LockCustomDirection(lockDirection);
        }

        private void PerformDefeatEffects()
        {
            FireDefeatStartEffects();
            Context.Body.seeker.PerformDashByDistanceDuration(direction, 3, impactDashDuration, null, Body.pushedCurve, false);
        }

        private void FireChainBreakEffects()
        {
            FireDefeatStartEffects(Context.ActiveBall.transform.position);
        }

        private void FireDefeatStartEffects(Vector3? positionOverride = null)
        {
            // An explicit position, such as the ball's, takes priority. Otherwise the stance's
            // pivot is used if one is named, and with neither, null is passed on.
            string pivot = Context.LatestValidStance.DisarmPaticlesSpawnPivot;
            if (!positionOverride.HasValue && !string.IsNullOrEmpty(pivot))
            {
                positionOverride = Body.GetPivot(pivot).position;
            }

            JammerTools.Common.Wait.ForSecondsThenDo(
                Body.fleeParameters.particleDelay,
                () =>
                {
                    Context.SpawnDisarmParticles(wasCritical, positionOverride);
                }
                );
        }

        private void OnReactAnimationFinished()
        {
            // The guard keeps a second call from restarting the delay, for example the animation
            // callback arriving after an early start.
            if (!fleeTimer.IsRunning)
            {
                fleeTimer.Restart();
            }
        }
    }
}
