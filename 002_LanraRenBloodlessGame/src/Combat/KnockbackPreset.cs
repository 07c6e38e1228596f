/*
 * An asset holding knockback time, stun time and knockback distance, which CounterableHitbox
 * references as a per-hitbox override.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.Combat
{
    [CreateAssetMenu(menuName = "Bloodless/Combat/KnockbackPreset")]
    public class KnockbackPreset : ScriptableObject
    {
        public float HitKnockbackTime = 1f;
        public float HitStunTime = 1.25f;
        public float HitKnockbackDistance = 1f;
    }
}
