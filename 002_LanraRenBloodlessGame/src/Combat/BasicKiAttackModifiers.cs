/*
 * Wires two stats from the nearest parent StatsHolder into the KiAttackHitbox on this object at
 * Start, so its impact and its damage include those modifiers.
 */
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.Combat
{
    public class BasicKiAttackModifiers: MonoBehaviour
    {
        private KiAttackHitbox hitbox;

        void Start()
        {
            // Requires a KiAttackHitbox on this same object and a StatsHolder on it or above it.
            hitbox = this.GetComponent<KiAttackHitbox>();
            var holder = GetComponentInParent<StatsHolder>();
            IStat impactModifier = holder.GetStat("BasicAttackImpactModifier");
            hitbox.SetImpactModifier(impactModifier);
            IStat damageMultiplierModifier = holder.GetStat("BasicAttackDamageMultiplier");
            hitbox.SetExtraDamageModifier(damageMultiplierModifier);
        }
    }
}
