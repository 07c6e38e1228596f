/*
 * Graph node that builds a ThrowProjectileStepComponent from its parameters. It also returns those
 * same parameters through the projectile indicator parameter provider interface.
 */
using LanraRen.BloodlessGame.XNode;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [NodeSubcategory("Projectiles")]
    public class ThrowProjectileComponentNode : SingleStepComponentNode, IProjectileIndicatorThrowParamsProvider
    {
        public ThrowProjectileStepComponent.Parameters parameters;

        protected override HitActionStepComponentBase BuildComponent()
        {
            return new ThrowProjectileStepComponent(parameters);
        }

        IProjectileIndicatorThrowParams IProjectileIndicatorThrowParamsProvider.GetParams()
        {
            return parameters;
        }
    }
}
