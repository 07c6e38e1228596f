using LanraRen.BloodlessGame.Encounters;
using UnityEngine;

namespace LanraRen.BloodlessGame.Combat
{
    /// <summary>
    /// The defending side of a clash (the player): a CounterableHitbox that touches it either hits
    /// it, is blocked by it, or takes its counter.
    /// </summary>
    public interface ICountererUnit
    {
        bool HasBlock { get; }
        bool HasCounter { get; }
        bool IsInvulnerable { get; }
        bool IsEnabled { get; }
        bool IsCriticalEnabled { get; }
        bool IsAlive { get; }
        bool CanBeShoved { get; }
        Encounter ActiveEncounter { get; }

        Transform transform { get; }
        GameObject gameObject { get; }
        /// <summary>
        /// Direction of the unit's current dash; zero when it gives none.
        /// </summary>
        Vector3 direction { get; }

        bool HasCounterTag(string tag);
        void OnHitCounter(CounterContext context);
        void OnShovedBy(IShover shover, KnockbackPreset knockback);
        void OnHitBy(CounterableHitbox hitbox, ICounterableUnit unit, bool tookDamage);
        void OnBlocked(CounterableHitbox hitbox, ICounterableUnit unit);

        /// <summary>
        /// A component of the unit, or null.
        /// </summary>
        T Get<T>();
    }
}
