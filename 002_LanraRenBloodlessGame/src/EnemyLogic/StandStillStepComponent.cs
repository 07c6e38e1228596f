/*
 * Halts the enemy's pathing for the whole step, facing the step's target direction, and releases
 * the direction lock when the step finishes.
 */
using NPBehave;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic {
    public class StandStillStepComponent : HitActionStepComponentBase {

        public override void Begin() {
            step.User.Body.seeker.StopFor(step.Duration, step.TargetDirection);
        }

        public override void Finish() {
            // Runs only on Finish, not on Cancel, since Cancel is not overridden here.
            step.User.DisableDirectionLock();
        }
    }
}
