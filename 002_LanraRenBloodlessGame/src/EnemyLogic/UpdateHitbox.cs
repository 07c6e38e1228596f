/*
 * Graph node that wraps its serialized parameters in a new UpdateHitboxStepComponent.
 */
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.XNode;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [NodeSubcategory("Basics")]
    public class UpdateHitbox : SingleStepComponentNode
    {
        public UpdateHitboxStepComponent.Parameters parameters;

        protected override HitActionStepComponentBase BuildComponent()
        {
            return new UpdateHitboxStepComponent(parameters);
        }
    }
}
