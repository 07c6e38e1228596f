/*
 * Makes the enemy approach its last valid target through the flocking seeker. Speed and
 * acceleration are scaled by a multiplier, and the enemy can optionally start at full velocity
 * along the stored attack direction. Any hit on a unit sets RequireStop. Finish undoes the
 * approach mode, the speed override and the hit listener, and Freeze halts the seeker
 * indefinitely.
 */
using System;
using NPBehave;
using LanraRen.Common.Movement;
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.EnemyLogic {
    public class WalkToPlayerStepComponent : HitActionStepComponentBase {
        [Serializable]
        public class Parameters {
            public bool inheritDash;
            public float speedMultiplier = 1;
        }
        private bool hitSomething;
        private Parameters parameters;

        public override bool RequireStop => hitSomething;

        public WalkToPlayerStepComponent(Parameters parameters) {
            this.parameters = parameters;
        }

        public override void Begin() {
            FlockingSeeker2D seeker = step.User.Body.seeker;
            seeker.SetToApproachMode();
            seeker.SetTarget(step.User.LastValidTarget.transform);
            step.User.Body.callbacks.hitUnit.AddListener(OnHitUnit);
            
            seeker.SetSpeedAndAccelOverrideByMultiplier(parameters.speedMultiplier);
            if (parameters.inheritDash) {
                // The blackboard must hold attack-dir when inheritDash is set.
                seeker.SetToMaxVelocity(step.Blackboard.Get<Vector2>("attack-dir"));
            }
        }
        
        private void OnHitUnit() {
            hitSomething = true;
        }

        public override void Freeze() {
            step.User.Body.seeker.StopFor(float.PositiveInfinity, step.User.Body.seeker.LookDirection);
        }

        public override void Finish() {
            step.User.Body.callbacks.hitUnit.RemoveListener(OnHitUnit);
            step.User.Body.seeker.StopApproachMode();
            step.User.Body.seeker.ResetSpeedAndAccelOverride();
        }
    }
}
