/*
 * Graph node that wraps its serialized parameters in a new ThrowCurvedProjectileStepComponent.
 */
using LanraRen.BloodlessGame.XNode;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [NodeSubcategory("Projectiles")]
    public class ThrowCurvedProjectileNode : SingleStepComponentNode
    {
        public ThrowCurvedProjectileStepComponent.Parameters parameters;

        protected override HitActionStepComponentBase BuildComponent()
        {
            return new ThrowCurvedProjectileStepComponent(parameters);
        }
    }
}
