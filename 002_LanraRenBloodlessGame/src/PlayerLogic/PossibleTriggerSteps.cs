namespace LanraRen.BloodlessGame.PlayerLogic
{
    /// <summary>
    /// Step of an attack at which an attack behaviour acts.
    /// </summary>
    public enum PossibleTriggerSteps
    {
        OnBegin,
        ShootKeyframe,
        ActionKeyframe,
        EnemyHit,
    }
}
