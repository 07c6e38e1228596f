/*
 * A hit effect asset that adds its configured debuff to the target's BuffHolder; HitEffect<T>
 * skips targets without one.
 */
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.Combat
{
    [CreateAssetMenu(menuName = "Bloodless/HitEffects/Debuff")]
    public class DebuffHitEfect: HitEffect<BuffHolder>
    {
        public BuffAsset debuff;
        protected override void OnHit(BuffHolder t)
        {
           t.AddBuff(debuff);
        }
    }
}
