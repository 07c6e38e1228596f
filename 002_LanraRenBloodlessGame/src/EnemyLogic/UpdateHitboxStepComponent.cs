/*
 * Changes one of the enemy's hitboxes at a normalized point in the step. It can set the hitbox's
 * allowed actions, always sets its critical-frame flag, and can swap the material of every sprite
 * under it. If the step ends before that point, nothing changes, since forceFire is false.
 */
using NPBehave;
using LanraRen.Common.Utils;
using System;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic {
    public class UpdateHitboxStepComponent : TimedStepComponent {

        [Serializable]
        public class Parameters {
            public string hitboxId;
            
            [Range(0f, 1f)]
            public float time;

            public bool isCritical;

            public bool updateMaterial = true;
            public bool updateHitboxActions = true;

            /// <summary>
            /// A flags value that allows both being hit and taking a counter by default.
            /// </summary>
            public LanraRen.BloodlessGame.Combat.CounterableHitbox.Action hitboxActions
                = LanraRen.BloodlessGame.Combat.CounterableHitbox.Action.Hit | LanraRen.BloodlessGame.Combat.CounterableHitbox.Action.TakeCounter;
        }

        private Parameters parameters;

        public UpdateHitboxStepComponent(Parameters parameters) {
            this.parameters = parameters;
        }

        protected override float normalizedFireTimeBase => parameters.time;
        protected override bool forceFire => false;

        protected override void OnFired() {
            var container = step.User.Body.hitboxContainer;
            var hitbox = container.GetHitbox(parameters.hitboxId);

            Debug.Log("Updating Hitbox", hitbox);

            if (parameters.updateHitboxActions) {
                hitbox.actions = parameters.hitboxActions;
            }
            // Applied on every fire, whatever updateHitboxActions is set to.
            hitbox.isOnCriticalFrame = parameters.isCritical;

            if (parameters.updateMaterial) {
                // The material is chosen from the configured hitboxActions even when
                // updateHitboxActions is false, so the visuals follow the parameters rather than
                // the hitbox's current actions.
                var material = container.GetMaterial(parameters.hitboxActions);
                foreach (var sprite in hitbox.GetComponentsInChildren<SpriteRenderer>()) {
                    sprite.material = material;
                }
            }
        }
    }
}
