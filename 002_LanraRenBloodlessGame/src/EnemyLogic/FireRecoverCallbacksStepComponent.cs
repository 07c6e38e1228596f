/*
 * Step component with no overrides, so every hook keeps the base class's empty default behavior.
 */
namespace LanraRen.BloodlessGame.EnemyLogic {
    public class FireRecoverCallbacksStepComponent : HitActionStepComponentBase {
    }
}
