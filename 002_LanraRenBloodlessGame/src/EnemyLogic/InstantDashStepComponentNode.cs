/*
 * Graph node that wraps its serialized parameters in a new InstantDashStepComponent.
 */
using LanraRen.BloodlessGame.XNode;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [NodeSubcategory("Movement")]
    public class InstantDashStepComponentNode : SingleStepComponentNode
    {
        public InstantDashStepComponent.Parameters parameters;

        protected override HitActionStepComponentBase BuildComponent()
        {
            return new InstantDashStepComponent(parameters);
        }
    }
}
