/*
 * Shared ScriptableObject base of the enemy attack assets; it adds no members.
 */
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public abstract class EnemyAttackAsset: ScriptableObject
    {
        
    }
}
