/*
 * Instantiates the node's prefab at a point on the enemy's body, firing at the node's normalized
 * start. Because forceFire is true, it still spawns when the step finishes before that time. The
 * spawn point is captured either when the step begins or at the moment of spawning. The prefab can
 * optionally copy the body's mirroring.
 */
using NPBehave;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic {

    public class SpawnPrefabStepComponent : TimedStepComponent {
        private readonly SpawnPrefabStepComponentNode node;
        /// <summary>
        /// Null until the spawn point is captured. Once set, it is reused, so a position stored at
        /// Begin is not overwritten at fire time.
        /// </summary>
        private Vector3? pos;

        public SpawnPrefabStepComponent(SpawnPrefabStepComponentNode node) {
            this.node = node;
        }

        protected override float normalizedFireTimeBase => node.normalizedStart;
        protected override bool forceFire => true;

        /// <summary>
        /// Begin does not call the base Begin. The fire check therefore starts on the first Update.
        /// </summary>
        public override void Begin() {
            if (node.storePositionAtStart) {
                StorePosition();
            }
        }

        private void StorePosition() {
            var body = step.User.Body;
            // The point is the named pivot when one is set, otherwise the body's origin.
            pos = (string.IsNullOrEmpty(node.pivotOverride)) ? body.transform.position : body.GetPivot(node.pivotOverride).position;
        }

        protected override void OnFired() {
            SpawnPrefab();
        }

        private void SpawnPrefab() {
            if (!pos.HasValue) {
                StorePosition();
            }

            var instance = GameObject.Instantiate(node.prefab);
            instance.transform.position = pos.Value;

            if (node.inheritFlip) {
                // The prefab's local scale is multiplied component by component (Vector3.Scale) by
                // the Signs of the body's world scale.
                instance.transform.localScale = Vector3.Scale(instance.transform.localScale, step.User.Body.transform.lossyScale.Signs());
            }
        }
    }
}
