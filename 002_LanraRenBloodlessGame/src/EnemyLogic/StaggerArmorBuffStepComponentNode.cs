using LanraRen.BloodlessGame.XNode;
using LanraRen.Common.Utils;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [NodeSubcategory("Basics")]
    public class StaggerArmorBuffStepComponentNode : SingleStepComponentNode
    {
        public bool overrideDefault;
        public int buffOverride = 2;

        /// <summary>
        /// The bonus is 1 unless overrideDefault is set, in which case buffOverride is used, so the
        /// default of 2 only applies when overriding.
        /// </summary>
        public int Value => overrideDefault ? buffOverride : 1;
        public string statId => "StaggerArmor";

        public StatModifier modifier => StatModifier.Additive(Value);

        protected override HitActionStepComponentBase BuildComponent()
        {
            return new StatModifierStepComponent(statId, modifier);
        }
    }
}
