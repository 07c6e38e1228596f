/*
 * Moves the enemy in one jump once the step passes a set fraction of its duration, or at finish if
 * that point was never reached. The direction comes from the attack vector or the locked-in
 * direction, optionally reversed. The distance is the current distance to the target, clamped
 * between a minimum and a maximum. The jump is a single agent Move call.
 */
using System;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic {
    public class InstantDashStepComponent : HitActionStepComponentBase {
        [Serializable]
        public class Parameters {
            public enum Orientation {
                Towards,
                Away
            }

            [Range(0, 1)]
            public float dashTime;
            public DashDirectionMode directionMode = DashDirectionMode.FromLockIn;
            public float maxDistance = 5;
            /// <summary>
            /// With both defaults at 5, the clamp yields exactly 5 whatever the target distance.
            /// </summary>
            public float minDistance = 5;
            public Orientation orientation;
            public bool clearDirection;
        }

        private Parameters parameters;
        private bool dashed;

        public InstantDashStepComponent(Parameters parameters) {
            this.parameters = parameters;
        }
        
        public override void Update() {
            // dashTime is a fraction of the step; e.g. 0.4 on a 2 second step triggers once more
            // than 0.8 seconds have elapsed, and only once.
            if (step.ElapsedSeconds / step.Duration > parameters.dashTime && !dashed) {
                dashed = true;
                Dash();
            }
        }

        public override void Finish() {

            // Makes sure the dash still happens when the step ends before reaching dashTime.
            if (!dashed) {
                Dash();
            }
        }

        public override void Cancel() {
            
        }

        private void FlipAimDirection() {
            // Negates the stored attack-dir only when the blackboard holds a value for it.
            object attackAimDirection = step.Blackboard.Get("attack-dir");
            if (attackAimDirection != null) {
                var newDirection = -(Vector2)attackAimDirection;
                step.Blackboard.Set("attack-dir", newDirection);
            }
        }


        private void Dash() {
            // The direction is normalized so that only the clamped distance sets the length of the
            // move.
            Vector2 dir = GetDirection().normalized;
            float distance = GetDistance();

            if (parameters.clearDirection) {
                step.ClearDirection();
            }
            step.User.Body.agent.Move(dir * distance);
        }

        private float GetDistance() {
            
            Vector3 targetPos = step.TargetPosition;
            // Example: a target 8 units away with minimum 2 and maximum 5 gives 5, and one 1 unit
            // away gives 2.
            return Mathf.Clamp(
                Vector3.Distance(step.User.Body.transform.position, targetPos), 
                parameters.minDistance,
                parameters.maxDistance);
            
        }

        private Vector2 GetDirection() {
            Vector2 dir1 = parameters.directionMode switch {
                DashDirectionMode.Immediate => DashUtils.CalculateAttackVector(step.User),
                DashDirectionMode.FromLockIn => step.TargetDirection,
                _ => throw new ArgumentOutOfRangeException(),
            };

            Vector2 dir = parameters.orientation switch {
                Parameters.Orientation.Towards => dir1,
                Parameters.Orientation.Away => -dir1,
                _ => throw new ArgumentOutOfRangeException(),
            };
            return dir;
        }
    }
}
