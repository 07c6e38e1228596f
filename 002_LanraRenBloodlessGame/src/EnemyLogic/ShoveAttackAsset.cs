/*
 * Shove attack asset: a followup flag and one hit; Copy names the hit after the asset, then copies
 * it.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [CreateAssetMenu(menuName = "Bloodless/EnemyAttacks/Shove")]
    public class ShoveAttackAsset : EnemyAttackAsset
    {
        public bool hasFollowup;
        public AttackHit hit;

        void Copy()
        {
            hit.id = name;
            hit.CopyToClipboard();
        }
    }
}
