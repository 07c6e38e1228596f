using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    /// <summary>
    /// A point on a patrol route and how long to wait there.
    /// </summary>
    public interface IPatrolSpot
    {
        Vector3 PatrolPosition { get; }
        float PauseTime { get; }
    }
}
