/*
 * Applies a stat modifier to the enemy for the length of an attack step. The modifier is added in
 * Begin and removed on either cancel or finish.
 */
using NPBehave;
using LanraRen.Common.Utils;

namespace LanraRen.BloodlessGame.EnemyLogic {
    public class StatModifierStepComponent : HitActionStepComponentBase {
        private readonly string statId;
        private readonly StatModifier modifier;

        public StatModifierStepComponent(string statId, StatModifier modifier) {
            this.statId = statId;
            this.modifier = modifier;
        }

        public override void Begin() {
            // This component instance is passed as the owner key. The matching removals in Cancel
            // and Finish pass the same statId and owner, so two components on one stat stay
            // separate.
            step.User.Body.statsHolder.AddModifier(statId, this, modifier);
        }

        public override void Cancel() {
            step.User.Body.statsHolder.RemoveModifier(statId, this);
        }

        public override void Finish() {
            step.User.Body.statsHolder.RemoveModifier(statId, this);
        }
    }
}
