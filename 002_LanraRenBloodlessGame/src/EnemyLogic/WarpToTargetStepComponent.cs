/*
 * Teleports the enemy to a point near its target once the step passes a set fraction of its
 * duration, or at finish if it never did. The point is a target position taken from a blackboard
 * override, the live target or the locked-in target, offset by a fixed distance along a direction
 * that can be reversed. The navigation agent is disabled before the transform moves and is enabled
 * again at finish when reEnableAgent is set; a cancelled warp without that flag re-enables it and
 * warps it to the current position.
 */
using System;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic {
    public class WarpToTargetStepComponent : HitActionStepComponentBase {
        [Serializable]
        public class Parameters {
            public enum Orientation {
                Towards,
                Away
            }
            /// <summary>
            /// Blackboard key whose Vector3 or GameObject value replaces the target position; other
            /// value types fall back to the normal target.
            /// </summary>
            public string targetOverride;
            [Range(0, 1)]
            public float dashTime;
            public DashDirectionMode directionMode = DashDirectionMode.FromLockIn;
            /// <summary>
            /// Example: a target at (4, 0), direction (1, 0) and distance 5 place the enemy at (9,
            /// 0).
            /// </summary>
            public float distance = 5;
            public Orientation orientation;
            public bool reEnableAgent;
        }

        private Parameters parameters;
        private bool warped;

        public WarpToTargetStepComponent(Parameters parameters) {
            this.parameters = parameters;
        }

        public override void Update() {
            // Same fractional timing as a dash; e.g. dashTime 0.5 on a 2 second step warps once
            // more than 1 second has elapsed.
            if (step.ElapsedSeconds / step.Duration > parameters.dashTime && !warped) {
                warped = true;
                Warp();
            }
        }

        public override void Cancel() {
            if (warped && !parameters.reEnableAgent) {
                // when canceling warping we need to reestablish the seeker position, 
                // so transform stops overwriting it
                Transform tr = step.User.Body.agent.transform;
                Vector3 pos = tr.position;
                step.User.Body.agent.enabled = true;
                step.User.Body.agent.Warp(pos); 
            }
        }

        public override void Finish() {
            // Makes sure the warp still happens when the step ends before dashTime.
            if (!warped) {
                Warp();
            }
            if (parameters.reEnableAgent) {
                step.User.Body.agent.enabled = true;
            }
        }

        private void Warp() {
            // The direction is normalized so that distance alone sets the offset length.
            Vector2 dir = GetDirection().normalized;
            // The agent stays off after this until Finish or Cancel turns it back on.
            step.User.Body.agent.enabled = false;
            step.User.Body.transform.position = GetTargetPos() + (dir * parameters.distance).To3D(); 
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

        private Vector3 GetTargetPos() {
            if (TryGetTargetOverride(out var positionOverride)) {
                return positionOverride;
            }
            Vector3 target = parameters.directionMode switch {
                DashDirectionMode.Immediate => step.User.LastValidTarget.transform.position,
                DashDirectionMode.FromLockIn => step.TargetPosition,
                _ => throw new ArgumentOutOfRangeException(),
            };
            // Keeps the enemy's own z so that only x and y come from the target; an override
            // position is returned earlier with its own z.
            return target.WithZ(step.User.Body.transform.position.z);
        }

        private bool TryGetTargetOverride(out Vector3 transformPosition) {
            if (!string.IsNullOrEmpty(parameters.targetOverride)) {
                var overrideObj = step.Blackboard.Get(parameters.targetOverride);
                // Any other value type falls through to the default and returns false.
                switch (overrideObj) {
                    case Vector3 overriderV3:
                        transformPosition = overriderV3;
                        return true;
                    case GameObject overrideGo: 
                        transformPosition = overrideGo.transform.position;
                        return true;
                }
            }
            transformPosition = default;
            return false;
        }
    }
}
