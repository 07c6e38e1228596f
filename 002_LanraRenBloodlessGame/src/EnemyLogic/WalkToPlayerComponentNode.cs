/*
 * Graph node that wraps its serialized parameters in a new WalkToPlayerStepComponent.
 */
using LanraRen.BloodlessGame.XNode;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [NodeSubcategory("Movement")]
    public class WalkToPlayerComponentNode : SingleStepComponentNode
    {
        public WalkToPlayerStepComponent.Parameters parameters;

        protected override HitActionStepComponentBase BuildComponent()
        {
            return new WalkToPlayerStepComponent(parameters);
        }
    }
}
