/*
 * Spawns falling hazard projectiles at times set by a DropHazardNode, using the repeat scheduling
 * of MultiTimedStepComponent. Each firing computes positions with per-position delays and
 * instantiates one projectile for each. Positions come from the player target, from a random point
 * in the camera view, or from a spawn pattern laid out from the user's torso toward the target.
 */
using LanraRen.BloodlessGame.Combat;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic {
    public class DropHazardStepComponent : MultiTimedStepComponent {
        private DropHazardNode node;

        public DropHazardStepComponent(DropHazardNode node) {
            this.node = node;
        }

        protected override float normalizedStartTimeBase => node.triggerTime;
        protected override float normalizedInterval => node.repeatInterval;
        protected override float repeats => node.repeats;

        protected override void OnFired() {
            // Each delay is scaled by the pattern duration and added to the fixed fall delay; e.g.
            // delay 0.5, pattern duration 2 and fall delay 0.3 give 1.3.
            foreach ((Vector3 position, float delay) in GetPositions()) {
                Object.Instantiate(node.projectile)
                    .Drop(position, delay * node.patternDuration + node.fallDelay);
            }
        }

        private System.Collections.Generic.IEnumerable<(Vector3 position, float delay)> GetPositions() {
            // The target is computed at every firing, so each repeat uses where the target is at
            // that moment.
            var target = step.CalculateInstantTargets().targetPos;
            switch (node.positionMode) {
                case DropHazardNode.PositionMode.OnPlayer:
                    return new[] { (target, 0f) };
                case DropHazardNode.PositionMode.RandomInView: 
                    // Uses Camera.main, which does not depend on which camera is rendering at call
                    // time.
                    var inView = (Vector3)Camera.main.RandomPositionInView(DropHazardNode.viewportPadding);
                    return new[] { (inView, 0f) };
                case DropHazardNode.PositionMode.Pattern:
                    var pivot = step.User.Body.GetPivot("torso").position;
                    // With lock-on direction, the pattern aims from the pivot along the locked
                    // direction instead of at the computed target.
                    if (node.directionFromLockOn) {
                        target = pivot + step.TargetDirection.To3D();
                    }
                    return node.GetSpawnPatternNode().GetSpawnPattern(pivot, target);
            }
            // Reached only for a position mode the switch does not handle.
            throw new System.IndexOutOfRangeException();
        }
    }
}
