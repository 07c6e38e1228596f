/*
 * Behaviour nodes hang off an action's "behaviours" port and are handed, together with the enemy,
 * to the decorator that wraps that action. Each one has an OnStart and an OnEnd hook that change
 * the enemy's state: blackboard flags, invulnerability, stat modifiers, or a listener on the
 * player's hit trigger. Most of them pair their hooks so that OnEnd reverses OnStart; the flag
 * setter instead takes both actions from its fields. None of these behaviours looks at wasCancel,
 * so a cancelled action is cleaned up exactly like a finished one.
 */
using XNode;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public abstract class ActionBehaviourNodeBase : Node
    {
        public AttackNodeConnections.AttackBehaviourConnection owner;

        public abstract void OnStart(EnemyImpl user);

        public abstract void OnEnd(EnemyImpl user, bool wasCancel);
    }

    public class BlackboardFlagSetterActionBehaviourNode : ActionBehaviourNodeBase
    {
        /// <summary>
        /// Raise writes true, Lower writes false, and None leaves the flag untouched.
        /// </summary>
        public enum Behaviour
        {
            Raise,
            Lower,
            None
        }

        public string flagId;

        /// <summary>
        /// Left unset, start is Raise, the enum's first value. The default setup therefore raises
        /// the flag on start and lowers it on end.
        /// </summary>
        public Behaviour start;

        public Behaviour end = Behaviour.Lower;

        public override void OnStart(EnemyImpl user)
        {
            DoBehaviour(start, user);
        }

        public override void OnEnd(EnemyImpl user, bool wasCancel)
        {
            DoBehaviour(end, user);
        }

        private void DoBehaviour(Behaviour behaviour, EnemyImpl user)
        {
            var blackboard = user.Blackboard;
            switch (behaviour)
            {
                case Behaviour.Raise: blackboard.Set(flagId, true); break;
                case Behaviour.Lower: blackboard.Set(flagId, false); break;
                case Behaviour.None: break;
                // Any value outside the three named members throws.
                default: throw new System.NotImplementedException();
            }
        }
    }

    public class CounterProtectionActionBehaviour : ActionBehaviourNodeBase
    {
        public override void OnStart(EnemyImpl user)
        {
            user.Blackboard.Set("has-counter-protection", true);
        }

        public override void OnEnd(EnemyImpl user, bool wasCancel)
        {
            user.Blackboard.Set("has-counter-protection", false);
        }
    }

    public class InvulnerabilityBuffActionBehaviourNode : ActionBehaviourNodeBase
    {
        public override void OnEnd(EnemyImpl user, bool wasCancel)
        {
            user.RemoveInvulnerableCondition();
        }

        public override void OnStart(EnemyImpl user)
        {
            user.AddInvulnerableCondition();
        }
    }

    /// <summary>
    /// Adds an additive modifier to the "StaggerArmor" stat while the action runs. The amount is 1
    /// by default, or buffOverride when overrideDefault is set, for example +2.
    /// </summary>
    public class StaggerArmorBuffActionBehaviourNode : ActionBehaviourNodeBase
    {
        public const int DefaultValue = 1;

        public bool overrideDefault = false;

        public int buffOverride = 2;

        public int Value => overrideDefault ? buffOverride : DefaultValue;

        public string statId => "StaggerArmor";

        /// <summary>
        /// A new modifier is built from Value on every read.
        /// </summary>
        public LanraRen.Common.Utils.StatModifier modifier => LanraRen.Common.Utils.StatModifier.Additive(Value);

        public override void OnEnd(EnemyImpl user, bool wasCancel)
        {
            // Removal is keyed by the stat id and this node as source, so it needs no reference to
            // the modifier instance added on start.
            user.Body.statsHolder.RemoveModifier(statId, this);
        }

        public override void OnStart(EnemyImpl user)
        {
            user.Body.statsHolder.AddModifier(statId, this, modifier);
        }
    }

    /// <summary>
    /// Adds the configured modifier to the chosen stat on start and removes it on end, keyed by the
    /// same stat id and this node as source.
    /// </summary>
    public class StatModifierActionBehaviourNode : ActionBehaviourNodeBase
    {
        public string statId;

        public LanraRen.Common.Utils.StatModifier modifier;

        public override void OnStart(EnemyImpl user)
        {
            user.Body.statsHolder.AddModifier(statId, this, modifier);
        }

        public override void OnEnd(EnemyImpl user, bool wasCancel)
        {
            user.Body.statsHolder.RemoveModifier(statId, this);
        }
    }

    public class TrackAnyHitsActionBehaviour : ActionBehaviourNodeBase
    {
        public override void OnStart(EnemyImpl user)
        {
            // The player is looked up in the current scene here and again on end, so it must be
            // reachable both times. The enemy's handler is registered on the "took-hit-damage"
            // trigger.
            var playerBody = LanraRen.GameStructure.MonoScene.Current.GetSceneComponent<PlayerCharacter>().body;
            playerBody.idTrigger.Register("took-hit-damage", user.RegisterPlayerHitForBlackboard);
        }

        private void OnPlayerHit()
        {
            
        }

        public override void OnEnd(EnemyImpl user, bool wasCancel)
        {
            var playerBody = LanraRen.GameStructure.MonoScene.Current.GetSceneComponent<PlayerCharacter>().body;
            // Removes the same handler method under the same trigger id used on start.
            playerBody.idTrigger.Remove("took-hit-damage", user.RegisterPlayerHitForBlackboard);
        }
    }
}
