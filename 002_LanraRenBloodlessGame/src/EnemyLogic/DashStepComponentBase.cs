/*
 * Runs a timed dash for an enemy attack step. On init it resolves a direction and a distance from
 * the configured mode. When the timed component fires, it hands the resulting vector to DashUtils,
 * whose callback sets finished when the dash ends; until then the step stays locked. Subclasses
 * supply the parameter set through Parameters, which must be ready before Init runs. Finishing
 * releases the direction lock and, with multi-dash tracking on, subtracts this dash's length from
 * the shared attack distance on the blackboard.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

namespace LanraRen.BloodlessGame.EnemyLogic {
    public abstract class DashStepComponentBase : TimedStepComponent {

        private DashDirectionMode directionMode;
        private float normalizedStart;
        private float absoluteFireOffset;
        private Vector2 direction;
        private float dashDistance;
        private Vector2 toTarget;
        private bool finished;
        private readonly bool fireDashIdTrigger;
        protected abstract DashParametersBase Parameters { get; }

        public DashStepComponentBase(DashDirectionMode directionMode, float normalizedStart, float absoluteFireOffset, bool fireDashIdTrigger = false) {

            this.directionMode = directionMode;
            this.normalizedStart = normalizedStart;
            this.absoluteFireOffset = absoluteFireOffset;
            this.fireDashIdTrigger = fireDashIdTrigger;
        }

        /// <summary>
        /// Each query of the lock also triggers an early seeker update as a side effect.
        /// </summary>
        public override bool LockingStep {
            get {
                step.User.Body.seeker.TriggerEarlyUpdate();
                return !finished;
            }
        }

        protected override float normalizedFireTimeBase => normalizedStart;
        public override float fireTimeOffset => absoluteFireOffset;
        protected override bool forceFire => false;


        /// <summary>
        /// Fixed fire offset plus travel time; e.g. an offset of 0.2, a dash distance of 3 and a
        /// speed of 10 give 0.5 seconds. dashDistance stays zero until Init has run.
        /// </summary>
        public override float? CalculateDuration() {
            return fireTimeOffset + dashDistance / Parameters.speed;
        }


        protected override void Init() {
            base.Init();
            RefreshDash();
        }

        /// <summary>
        /// Direction times distance gives the raw vector to the target, and the parameter set
        /// derives the dash length from that vector.
        /// </summary>
        private void RefreshDash() {
            direction = GetDirection();
            toTarget = direction * GetDistance();
            dashDistance = Parameters.CalculateDistance(toTarget);
        }

        protected override void OnFired() {
            // Immediate mode re-aims at fire time when firing is delayed, since the target may
            // have moved after Init; with a fire time of zero the Init values are still current.
            if (directionMode == DashDirectionMode.Immediate && FireTimeAbsolute > 0) {
                RefreshDash();
            }

            bool backwards = Parameters.IsBackwards(toTarget);
            step.User.Body.seeker.SetTarget(null);
            // The completion callback sets finished, which is what releases LockingStep.
            DashUtils.PerformDashFromParameters(step.User, Parameters, toTarget, () => finished = true, backwards);

            if (fireDashIdTrigger) {
                // The trigger id depends on whether the parameters judge the dash vector to be
                // backwards.
                step.User.Body.IdTriggerContext.FireTrigger(!backwards ? "dash-fwd" : "dash-back");
            }
        }

        /// <summary>
        /// FromHitDirection reads counter-dir from the blackboard, so that entry must be set
        /// beforehand; any unlisted mode throws.
        /// </summary>
        private Vector2 GetDirection() {
            return directionMode switch {
                DashDirectionMode.Immediate => DashUtils.CalculateAttackVector(step.User, true),
                DashDirectionMode.FromLockIn => step.TargetDirection,
                DashDirectionMode.FromHitDirection => step.Blackboard.Get<Vector2>("counter-dir"),
                _ => throw new ArgumentOutOfRangeException(),
            };
        }

        /// <summary>
        /// Immediate uses the attack vector's length, while both other modes use the step's target
        /// distance.
        /// </summary>
        private float GetDistance() {
            return directionMode switch {
                DashDirectionMode.Immediate => DashUtils.CalculateAttackVector(step.User, false).magnitude,
                DashDirectionMode.FromLockIn => step.TargetDistance,
                DashDirectionMode.FromHitDirection => step.TargetDistance,
                _ => throw new ArgumentOutOfRangeException(),
            };
        }

        /// <summary>
        /// Only a dash that has started and not ended is halted, by stopping the seeker
        /// indefinitely while it keeps facing its current look direction.
        /// </summary>
        public override void Freeze() {
            if (fired && !finished) {
                step.User.Body.seeker.StopFor(float.PositiveInfinity, step.User.Body.seeker.LookDirection);
            }
        }

        public override void Finish() {
            base.Finish();
            step.User.DisableDirectionLock();
            // Reduces attack-dist by this dash's length, so later readers get the remaining
            // distance; e.g. 8 minus a 3 unit dash leaves 5.
            if (Parameters.multiDashDistanceTracking) {
                float prevDashDistance = step.Blackboard.Get<float>("attack-dist");
                step.Blackboard.Set("attack-dist", prevDashDistance - dashDistance);
            }
        }
    }
}
