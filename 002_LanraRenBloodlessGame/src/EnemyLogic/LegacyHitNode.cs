/*
 * Serializable behaviour-tree action describing one enemy hit: timing, animations, prep and hit
 * dashes, attack range and an optional projectile throw. BuildIndividualNode turns it into an
 * NPBehave node. The first action of a sequence gets a shovable hit node, and any other gets a
 * simple hit node. PasteFromClipboard fills most fields from the shared static AttackHit
 * clipboard, so settings copied from an attack asset can be pasted into a node.
 */
using System;
using NPBehave;
using LanraRen.BloodlessGame.PlayerLogic;
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [Serializable]
    public class LegacyHitNode : ActionNodeBase
    {

        [Header("Timing")] 
        public float prepTime = 0.2f;
        public float recoverTime = 0.2f;
        public bool isHeavy;
        public float minScore;

        /// <summary>
        /// The Range attribute keeps aimTime between 0 and 1 in the inspector; values set from
        /// script are not clamped.
        /// </summary>
        [Range(0,1)] public float aimTime;
        [Header("Animations")] 
        public bool usePrepFx = true;
        public string prepAnimation;
        public string hitAnimation;
        public string recoverAnimation;

        [Header("Prep Movement")] 
        public bool prepDash;
        public bool prepDashAway;
        public float prepDashMovement = 3f;
        public float prepDashSpeed = 1f;
        public bool prepDashUseCurve;
        public AnimationCurve prepDashCurve;

        [Header("Hit Movement")] 
        public bool waitForHitAnimation;
        public bool dashAway;
        public float dashDistance = 3f;
        public float dashSpeed = 10f;
        public float dashDistanceVariation;
        public bool hitDashUseCurve;
        /// <summary>
        /// Seconds for the hit dash: dashDistance 3 at dashSpeed 10 gives 0.3. A dashSpeed of 0
        /// with a positive distance gives infinity, since float division does not throw.
        /// </summary>
        public float DashDuration => dashDistance / dashSpeed;
        public AnimationCurve hitDashCurve = AnimationCurve.Linear(0f,0f,1,1);
        
        [Header("Hit Movement - Instant Dash")] 
        public bool instantDash;
        [Range(0,1)] public float instantDashTime;


        /// <summary>
        /// FormerlySerializedAs keeps data saved under minRange.
        /// </summary>
        [FormerlySerializedAs("minRange")] 
        [Header("AI")]
        public float attackRange = 3f;

        public float rangeTolerance = 0.2f;


        public ProjectileThrowParameters projectile;

        /// <summary>
        /// Static, so one clipboard is shared by every node and every asset that uses it; it stays
        /// null until something assigns it.
        /// </summary>
        public static AttackHit clipboard;

        /// <summary>
        /// Only the first hit of a sequence gets the shovable node, with true as its third
        /// argument; later hits get the simple hit node.
        /// </summary>
        protected override Node BuildIndividualNode(EnemyImpl user, bool isFirst, bool isLast)
        {
            if (isFirst)
            {
                return EnemyAttackGraphUtils.BuildShovableHitBTNode(user, this, true);
            }
            
            return EnemyAttackBTNodes.SimpleHitBTNode(user, this);
        }

        /// <summary>
        /// Requires clipboard to be set. Copies name from the hit's id, plus the timing, animation,
        /// dash, range and projectile values; isHeavy, minScore and usePrepFx keep their current
        /// values. Projectile settings are copied member by member into this node's projectile
        /// field.
        /// </summary>
        public void PasteFromClipboard()
        {
            name = clipboard.id;
            prepTime = clipboard.prepTime;
            recoverTime = clipboard.recoverTime;
            aimTime = clipboard.aimTime;
            
            prepAnimation = clipboard.prepAnimation;
            hitAnimation = clipboard.hitAnimation;
            recoverAnimation = clipboard.recoverAnimation;
            
            prepDash = clipboard.prepDash;
            prepDashAway = clipboard.prepDashAway;
            prepDashMovement = clipboard.prepDashMovement;
            prepDashSpeed = clipboard.prepDashSpeed;
            prepDashUseCurve = clipboard.prepDashUseCurve;
            prepDashCurve = clipboard.prepDashCurve;
            
            waitForHitAnimation = clipboard.waitForHitAnimation;
            dashAway = clipboard.dashAway;
            dashDistance = clipboard.dashDistance;
            dashDistanceVariation = clipboard.dashDistanceVariation;
            dashSpeed = clipboard.dashSpeed;
            hitDashUseCurve = clipboard.hitDashUseCurve;
            hitDashCurve = clipboard.hitDashCurve;
            
            instantDash = clipboard.instantDash;
            instantDashTime = clipboard.instantDashTime;

            attackRange = clipboard.attackRange;
            rangeTolerance = clipboard.rangeTolerance;

            projectile.enabled = clipboard.projectile.enabled;
            projectile.throwTime = clipboard.projectile.throwTime;
            projectile.projectile = clipboard.projectile.projectile;
            projectile.howMany = clipboard.projectile.howMany;
            projectile.angleSpread = clipboard.projectile.angleSpread;
            projectile.range = clipboard.projectile.range;
            projectile.speed = clipboard.projectile.speed;

            Debug.Log("Pasted!");
        }

        [Serializable]
        public class Empty
        {
            
        }
    }
}
