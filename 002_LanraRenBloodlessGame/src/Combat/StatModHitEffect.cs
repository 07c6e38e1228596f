/*
 * Hit effect that adds modifier to a hit StatsHolder for duration seconds under id, passing this
 * asset along as well.
 */
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.Combat
{
    [CreateAssetMenu(menuName = "Bloodless/HitEffects/Stat")]
    public class StatModHitEffect : HitEffect<StatsHolder>
    {
        public string id;
        public float duration = 3f;
        public StatModifier modifier;

        protected override void OnHit(StatsHolder holder)
        {
            holder.AddModifier(id, this, modifier, duration);
        }
    }
}
