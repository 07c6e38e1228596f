/*
 * Defines graph nodes that hook into an attack's lifecycle, and the context passed to each hook.
 * Every hook defaults to doing nothing and both flags default to false, so subclasses override
 * only what they need. AttackBehaviourContext carries the latest hit, the blocked hitbox, the
 * attack state, the direction and the projectile, and reaches the blackboard through
 * player.actionsController.
 */
using System.Collections.Generic;
using LanraRen.BloodlessGame.Combat;
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame.PlayerLogic
{

    public abstract class AttackBehaviourNode : Node
    {
        [Input]
        public PlayerActionSetGraph.Connections.AttackBehaviour result;

        public virtual bool IsBlocking => false;
        public virtual bool ExtendState => false;

        public virtual void OnAttackBegin(AttackBehaviourContext context) { }
        public virtual void OnUpdate(AttackBehaviourContext context) { }

        public virtual void OnAttackHit(AttackBehaviourContext context) { }
        public virtual void OnAttackEnd(AttackBehaviourContext context) { }
        public virtual void OnHitBlocked(AttackBehaviourContext context) { }

        public virtual void OnShootKeyframe(AttackBehaviourContext context) { }

        public virtual void OnActionKeyframe(AttackBehaviourContext context) { }
        public virtual void OnAttackSetup(AttackBehaviourContext context) { }

        public virtual void OnProjectileSpawned(AttackBehaviourContext context) { }
    }
    
    public class AttackBehaviourContext
    {
        public EnemyHurtbox lastHit;
        public KiAttackHitbox lastHitHitbox;
        public CounterableHitbox blockedHitbox;
        public ICounterableUnit hitboxOwner;
        public KiAttackState attackState;
        public PlayerController player;
        public Vector2 direction;
        public ProjectileBase projectile;
        
        /// <summary>
        /// Both properties go through player, so player must be set before the blackboard or
        /// controller is read.
        /// </summary>
        public Dictionary<string, object> blackboard => controller.blackboard;
        public PlayerActionsController controller => player.actionsController;
    }
}
