/*
 * Links trigger-origin effect nodes to result nodes that act on the player when the origin fires.
 * An origin is an EffectNode, so it is applied and removed along with its effect asset; while
 * applied it listens for a player event. Fire passes the player to every result node cached from
 * its triggerResult port. TriggerOnCounter listens for finished counters and filters them by
 * partial, stun and enemy stance tags. The result nodes fire an id trigger, grant timed
 * invulnerability, heal, or recover energy.
 */
using System.Linq;
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.BloodlessGame.XNode;
using LanraRen.Common.Xnode;
using UnityEngine.Serialization;
using XNode;

namespace LanraRen.BloodlessGame.PlayerItems
{
    /// <summary>
    /// The results array is filled in Init from the current output connections, and Fire walks that
    /// cached array.
    /// </summary>
    public abstract class PlayerEffectTriggerOriginNodeBase : EffectNode
    {
        [Output(dynamicPortList = false, connectionType = ConnectionType.Multiple, backingValue = ShowBackingValue.Never)]
        public PlayerEffectTriggerResultNodeBase.Connection triggerResult;
        
        private PlayerEffectTriggerResultNodeBase[] results;
        
        protected override void Init()
        {
            results = this.GetOutputsArray<PlayerEffectTriggerResultNodeBase>(nameof(triggerResult));
        }

        protected void Fire(PlayerCharacter player)
        {
            foreach (var result in results)
                result.Fire(player);
        }
    }
    
    /// <summary>
    /// Results get the player as an argument on each Fire, so they hold no player reference of
    /// their own.
    /// </summary>
    public abstract class PlayerEffectTriggerResultNodeBase : Node
    {
        [Input]
        public Connection triggerOrigin;
        
        [System.Serializable] public class Connection {}

        public abstract void Fire(PlayerCharacter player);
    }

    #region Nodes

    #region Origins
    
    [NodeSubcategory("Trigger Origins")]
    public class TriggerOnCounter : PlayerEffectTriggerOriginNodeBase
    {
        /// <summary>
        /// FormerlySerializedAs keeps tag lists saved under the old name.
        /// </summary>
        [FormerlySerializedAs("requiredTags")]
        public string[] requiredStanceTags;

        public bool requireNotPartial = true;
        public bool requireNotStun = true;

        private PlayerCharacter player;

        public override void ApplyToWorld() {  }
        public override void RemoveFromWorld() { }

        public override void ApplyToPlayer(PlayerCharacter player)
        {
            this.player = player;

            if (this.player)
            {
                player.impl.CounterFinished += OnCounterFinished;
            }
        }
        
        public override void RemoveFromPlayer(PlayerCharacter player)
        {
            if (this.player)
            {
                player.impl.CounterFinished -= OnCounterFinished;                
            }

            player = null;
        }

        /// <summary>
        /// Each enabled filter rejects its case. For example, a partial counter with
        /// requireNotPartial set fires nothing, whatever the tags.
        /// </summary>
        private void OnCounterFinished(CounterContext context)
        {
            if (context.partial && requireNotPartial)
                return;
            if (context.hitbox.isStunHitbox && requireNotStun)
                return;

            EnemyImpl enemy = context.counteredUnit.FindEnemy();
            // The stance checked is the enemy's current stance for a partial counter or when it
            // has no last stance. Otherwise it is the last stance. With no enemy it is null.
            EnemyStanceInstance stance = enemy == null ? null : (context.partial || enemy.LastStance == null ? enemy.CurrentStance : enemy.LastStance);
            if (!CheckHasFlags(enemy, stance))
                return;
            
            Fire(player);
        }

        /// <summary>
        /// An empty tag list always passes, even with no enemy. Otherwise an enemy and a stance are
        /// required, and the stance must have every listed tag.
        /// </summary>
        private bool CheckHasFlags(EnemyImpl enemy, EnemyStanceInstance stance)
        {
            if (requiredStanceTags.Length == 0)
                return true;
            
            if (enemy == null || stance == null)
                return false;
            
            return requiredStanceTags.All(stance.HasTag);
        }
    }
    
    #endregion
    
    #region Results
    
    [NodeSubcategory("Trigger Results")]
    public class FireIdTriggerResult : PlayerEffectTriggerResultNodeBase
    {
        public string trigger;
        
        public override void Fire(PlayerCharacter player)
        {
            player.body.idTrigger.FireTrigger(trigger);
        }
    }

    [NodeSubcategory("Trigger Results")]
    public class GiveInvulnerabilityTrigger : PlayerEffectTriggerResultNodeBase
    {
        public float duration = 1;
        public string idTrigger = "invulnerable-item";

        /// <summary>
        /// The id trigger is fired only when idTrigger is non-empty, after the invulnerable timer
        /// is set.
        /// </summary>
        public override void Fire(PlayerCharacter player)
        {
            player.Health.SetInvulnerableTimer(duration);

            if (!string.IsNullOrEmpty(this.idTrigger))
                player.body.idTrigger.FireTrigger(this.idTrigger);
        }
    }
    
    [NodeSubcategory("Trigger Results")]
    public class HealPlayerTrigger : PlayerEffectTriggerResultNodeBase
    {
        public int amount = 1;
        public override void Fire(PlayerCharacter player)
        {
            player.Health.Heal(amount);
        }
    }
    
    [NodeSubcategory("Trigger Results")]
    public class RecoverPlayerEnergyTrigger : PlayerEffectTriggerResultNodeBase
    {
        public float amount = 1;
        public override void Fire(PlayerCharacter player)
        {
            player.body.energy.Recover(amount);
        }
    }
    
    #endregion
    
    #endregion
}
