using LanraRen.BloodlessGame.EnemyLogic;
using UnityEngine;

namespace LanraRen.BloodlessGame.Combat
{
    /// <summary>
    /// The attacking side of a clash: the owner of a CounterableHitbox (an enemy, a projectile, a
    /// hazard), which decides what a counter against it results in.
    /// </summary>
    public interface ICounterableUnit
    {
        Transform Transform { get; }
        bool AttacksDisabled { get; }
        bool IsProjectile { get; }

        CounterContext OnCounterHitBy(ICountererUnit target, bool isCriticalFrame);
        void OnHit(ICountererUnit target);
        Vector3 GetDirectionTo(Vector3 target);
        /// <summary>
        /// The enemy behind this unit, or null when it belongs to none.
        /// </summary>
        EnemyImpl FindEnemy();
    }
}
