/*
 * Sets the blackboard flag is-running-attack to true at Begin and to false at Finish; Cancel keeps
 * the base no-op, so a cancelled step leaves the flag true.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic {
    public class FireSwingCallbacksStepComponent : HitActionStepComponentBase {
        public override void Begin() {
            step.Blackboard.Set("is-running-attack", true);
        }

        public override void Finish() {
            step.Blackboard.Set("is-running-attack", false);
        }
    }
}
