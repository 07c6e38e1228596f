namespace LanraRen.BloodlessGame.EnemyLogic
{
    /// <summary>
    /// What a projectile indicator needs to know about the throw it announces.
    /// </summary>
    public interface IProjectileIndicatorThrowParams
    {
        bool takesCounter { get; }
        float arc { get; }
        int count { get; }
        float range { get; }
        string pivotOverride { get; }
    }

    public interface IProjectileIndicatorThrowParamsProvider
    {
        IProjectileIndicatorThrowParams GetParams();
    }
}
