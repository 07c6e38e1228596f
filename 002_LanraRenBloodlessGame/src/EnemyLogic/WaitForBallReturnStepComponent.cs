/*
 * Step component that locks the step while the user still has an active ball.
 */
namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class WaitForBallReturnStepComponent : HitActionStepComponentBase
    {
        public override bool LockingStep => step.User.ActiveBall != null;
    }
}
