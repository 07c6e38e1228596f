/*
 * Per-enemy tuning asset: stances, shove and farewell attacks, the ball prefab, patrol delay, ki
 * critical bonuses and ambush lock time. AllStances lists the main stance first.
 */
using System.Collections.Generic;
using System.Linq;
using LanraRen.BloodlessGame.Combat;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [CreateAssetMenu(menuName = "Bloodless/Enemy/Enemy Configs")]
    public class EnemyConfig : ScriptableObject
    {
        public EnemyStanceAsset stance;
        public EnemyStanceAsset[] extraStances;
        
        public EnemyAttackGraph farewellAttack;
        public float shoveDistance = 1f;
        public float shoveTriggerRange = 0.5f;
        public KnockbackPreset shoveKnockback;

        public bool shoveCancelEnabled = true;

        public AttackHit ShoveAttack;
        public EnemyAttackGraph shoveAttackGraph;
        public EnemyChainBall defaultBallPrefab;

        public float patrolDelay = 1f;

        [Header("Ki Critical")]
        public float kiCriticalDamageBonus = 5f;
        public float kiCriticalStagger = 5f;

        public float ambushLockDuration = 5f;

        /// <summary>
        /// Unity does not serialize readonly fields, so these three ranges are the same for every
        /// config asset and cannot be set in the inspector.
        /// </summary>
        public readonly float minPlanAttackRange = 8f;
        public readonly float minResponseRange = 11f;
        public readonly float strongHitThreshold = 3f;

        /// <summary>
        /// Prepend puts stance before extraStances: stance A with extras B and C yields A, B, C,
        /// produced lazily on enumeration.
        /// </summary>
        public IEnumerable<EnemyStanceAsset> AllStances => extraStances.Prepend(stance);
    }
}
