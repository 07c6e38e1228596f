/*
 * Graph node that wraps its serialized parameters in a new WarpToTargetStepComponent.
 */
using LanraRen.BloodlessGame.XNode;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [NodeSubcategory("Movement")]
    public class WarpToPlayerComponentNode : SingleStepComponentNode
    {
        public WarpToTargetStepComponent.Parameters parameters;

        protected override HitActionStepComponentBase BuildComponent()
        {
            return new WarpToTargetStepComponent(parameters);
        }
    }
}
