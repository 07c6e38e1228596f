/*
 * Asks the step to stop once the user hits a unit, starting from the blackboard's attack-has-hit
 * flag so that an earlier hit in the attack counts too. The hit listener is added in Begin and
 * removed in Cancel or Finish. Both of those also clear prep effects and the critical state when a
 * hit happened.
 */
namespace LanraRen.BloodlessGame.EnemyLogic {
    public class FinishStepOnHit : HitActionStepComponentBase {
        private bool hasHit;
        private readonly bool cancelPreps;
        public override bool RequireStop => hasHit;
        public FinishStepOnHit(bool cancelPreps) {
            this.cancelPreps = cancelPreps;
        }
        public override void Begin() {
            hasHit = step.Blackboard.Get<bool>("attack-has-hit");
            step.User.Body.callbacks.hitUnit.AddListener(OnHit);
        }

        private void OnHit() {
            hasHit = true;
        }

        public override void Cancel() {
            step.User.Body.callbacks.hitUnit.RemoveListener(OnHit);
            if (hasHit) {
                step.User.CancelPrepEffects();
                step.User.DisableCritical();
            }
        }

        public override void Finish() {
            step.User.Body.callbacks.hitUnit.RemoveListener(OnHit);
            if (hasHit) {
                step.User.CancelPrepEffects();
                step.User.DisableCritical();
            }
        }
    }
}
