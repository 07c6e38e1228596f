namespace LanraRen.BloodlessGame.EnemyLogic
{
    /// <summary>
    /// Where a dash takes its direction from: the target at the moment of the dash, the direction
    /// locked in when the step began, or the direction of the hit the enemy took.
    /// </summary>
    public enum DashDirectionMode
    {
        Immediate,
        FromLockIn,
        FromHitDirection
    }
}
