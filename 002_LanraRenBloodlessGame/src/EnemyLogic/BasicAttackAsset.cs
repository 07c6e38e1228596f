/*
 * Asset for one basic enemy attack: a serialized hit and a shove-cancel flag; Copy names the hit
 * after the asset, then copies it to the clipboard.
 */
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [CreateAssetMenu(menuName = "Bloodless/EnemyAttacks/Basic Attack")]
    public class BasicAttackAsset : EnemyAttackAsset
    {
        [SerializeField] private bool shoveCancel;

        [SerializeField] private AttackHit hit;
        

        void Copy()
        {
            hit.id = name;
            hit.CopyToClipboard();
        }
    }
}
