/*
 * Dash step that uses one fixed parameter set given at construction and never fires the dash id
 * trigger.
 */
namespace LanraRen.BloodlessGame.EnemyLogic {
    public class DashStepComponent : DashStepComponentBase {
        public DashStepComponent(DashDirectionMode directionMode, DashParametersBase parameters, float normalizedStart = 0, float absoluteFireOffset = 0)
            : base(directionMode, normalizedStart, absoluteFireOffset, false) {
            Parameters = parameters;
        }

        protected override DashParametersBase Parameters { get; }
    }
}
