/*
 * Step component that adds nothing beyond its base class defaults.
 */
namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class EmptyHitActionStempComponent : HitActionStepComponentBase
    {
    }
}
