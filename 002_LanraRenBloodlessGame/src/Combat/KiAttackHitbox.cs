/*
 * Describes a player ki attack area, projectile or impact, and computes its damage, impact,
 * knockback and hit direction. Damage multiplies base damage by player stats read on each call, or
 * by a multiplier frozen at Start for spawned objects. EnemyHurtbox checks HitDisabled and
 * AlreadyHit, then calls OnHit, which records the enemy, raises events and forwards the context to
 * the player. Hits are tracked per enemy in a local set or in a set shared with other hitboxes.
 */
using JammerTools.Common;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Blackboards;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.Rendering.Universal;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

namespace LanraRen.BloodlessGame.Combat
{
    using LanraRen.Common.Utils;
    using UnityEngine;

    public class KiAttackHitbox : MonoBehaviour, ITriggerProvider
    {
        public enum Mode
        {
            SlashArea,
            Projectile,
            Impact
        }

        public Mode mode;
        public Transform pivotOverride;
        public bool isSpawnedObject;
        public bool enemiesOnly;
        public bool disableCritical;
        public UnityEvent OnHitEvent;
        public UnityEvent OnFirstValidHitEvent;
        [FormerlySerializedAs("Damage")] [SerializeField]
        private float baseDamage = 2f;
        public float knockback = 1f;
        [SerializeField]
        private float impact = 1f;
        public string[] effectTags;
        public bool allowMultiHit;
        public bool isFromKiAttack = true;
        
        private PlayerCharacter player;
        private Rigidbody2D rb;
        private HashSet<Enemy> _myHits;
        private IStat damageModifier;
        private IStat impactModifier;
        private IStat finisherdamageModifier;
        private IStat extraMultiplier;
        public HashSet<Enemy> sharedHitsTable;
        private float? storedDamageMod;
        private bool isFinisher;
        /// <summary>
        /// A shared table lets several hitboxes act as one attack: an enemy hit by any of them is
        /// skipped by all, unless multi-hit is on.
        /// </summary>
        private HashSet<Enemy> hitsTable => sharedHitsTable ?? _myHits;
        UnityEvent ITriggerProvider.Trigger => OnHitEvent;
        public bool HitDisabled { get; set; }
        public float Impact {
            get
            {
                // Without a modifier, the raw impact is returned.
                if(impactModifier == null)
                    return impact; 
                return impactModifier.ApplyAsModifiers(impact);
            }
        }

        public bool HasTag(string tag)
        {
            return effectTags.Contains(tag);
        }

        public Vector2 GetHitDirectionFor(Vector3 targetPos)
        { 
            // A projectile uses its travel direction, a slash area uses the player's dash
            // direction (zero without a player), and an impact uses the direction from the pivot
            // to the target.
            switch (mode)
            {
                case Mode.Projectile: return rb.velocity.normalized;
                case Mode.SlashArea:  return player?.DashDirection ?? Vector2.zero;
                case Mode.Impact: return (targetPos - Pivot).normalized;
                default: throw new System.NotImplementedException();
            }
        }

        private Vector3 Pivot
        {
            get => pivotOverride != null ? pivotOverride.position : transform.position;
        }

        public float Damage => CalculateDamage();
        /// <summary>
        /// Example: base 2, bonus 0, modifier 1.5, finisher 2, extra 1 gives (2 + 0) * 3 = 6. A
        /// stored multiplier replaces the live one entirely, but the bonus is still added.
        /// </summary>
        public float CalculateDamage(float bonus = 0f)
        {
            var damageMult = 1f;
            
            // Without a player, the multiplier stays 1 and no stat is read.
            if (player != null)
            {
                damageMult = damageModifier.Value;
               
                RefreshFinisherStatus();
                if (isFinisher)
                {
                    damageMult *= finisherdamageModifier.Value;
                }

                if (extraMultiplier != null)
                {
                    damageMult *= extraMultiplier.Value;
                }
            }

            return (baseDamage + bonus) * (storedDamageMod ?? damageMult);
        }

        private void RefreshFinisherStatus()
        {
            KiAttack currentAttack = player.impl.CurrentAttack;
            isFinisher = currentAttack?.isFinisher ?? false;
        }

        private void Awake()
        {
            player = GetComponentInParent<PlayerCharacter>();
            rb = GetComponent<Rigidbody2D>();
            _myHits = new HashSet<Enemy>();
        }

        private void Start()
        {
            // Both stats are looked up once, from the player's body stats.
            damageModifier = player?.impl.Body.stats["KiAttackDamageModifier"];
            finisherdamageModifier = player?.impl.Body.stats["KiAttackFinisherDamageModifier"];

            if (isSpawnedObject && player != null)
            {
                // Spawned objects freeze the multiplier at spawn time, and the finisher factor is
                // included only for finisher attacks.
                RefreshFinisherStatus();
                storedDamageMod = damageModifier.Value * (isFinisher ? finisherdamageModifier.Value : 1f);
            }
        }

        private void OnDisable()
        {
            
            // Only the local set is cleared; a shared table keeps its entries.
            _myHits.Clear();
            didValidHit = false;
        }

        public void SetPlayer(PlayerCharacter player)
        {
            this.player = player;
        }


        public bool AlreadyHit(Enemy enemy)
        {
            // With multi-hit, the table is ignored here, although OnHit still adds to it.
            if (allowMultiHit)
                return false;
            
            return hitsTable.Contains(enemy);
        }

        private bool didValidHit;
        public void OnHit(EnemyEnduranceHitEventContext hitContext)
        {
            
            var hurtbox = hitContext.hurtbox;
            // Recorded before the events, so listeners already see this enemy as hit.
            hitsTable.Add(hurtbox.owner);
            OnHitEvent.Invoke();
            // The first-valid-hit event fires at most once until OnDisable resets didValidHit.
            if (!didValidHit && CheckValidHit(hurtbox))
            {
                didValidHit = true;
                OnFirstValidHitEvent.Invoke();
            }
            player?.OnEnduranceHit(hitContext);
        }

        private bool CheckValidHit(EnemyHurtbox enemyHurtbox)
        {
            return true;
        }

        public float GetKnockbackFor(EnemyImpl enemy)
        {
            // A positive value is returned as is. Otherwise, its size is capped by the distance
            // from the origin to the enemy and returned negative. For example, knockback -3 gives
            // -2 at distance 2 and -3 at distance 5.
            if (knockback > 0)
            {
                return knockback;
            }

            float attackOriginDist = Vector2.Distance(GetKnockbackOriginPos(), enemy.Body.transform.position);
            return -Mathf.Clamp(-knockback, 0, attackOriginDist);
        }

        public void SetImpactModifier(IStat stat)
        {
            impactModifier = stat;
        }

        public void SetExtraDamageModifier(IStat stat)
        {
            extraMultiplier = stat;
        }

        private Vector3 GetKnockbackOriginPos()
        {
            // The origin is the player's body rotation pivot when a player exists, and this object
            // otherwise.
            if (player != null)
            {
                return player.impl.Body.baseRotationPivot.transform.position;
            }

            return transform.position;
        }
    }
}
