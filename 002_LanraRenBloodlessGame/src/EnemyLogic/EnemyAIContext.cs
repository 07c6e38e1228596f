/*
 * Connects an enemy to the rules table that picks its movement and action styles. EnemyAIContext
 * wraps an EnemyImpl and offers it, or its body, as the context item for both interfaces.
 * EnemyAIRuleset names the two layers the selector reads. EnemyAIStyleSelector turns the result
 * node in each layer into a style, swapping in a stance-specific override when the node carries a
 * known id and falling back to defaults otherwise. EnemyContextGetter lets a graph node fetch an
 * enemy's context.
 */
using LanraRen.Common.AI;
using LanraRen.Common.Xnode;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class EnemyAIContext : IContext<EnemyImpl>, IContext<EnemyBody>
    {
        public EnemyImpl enemy;
        /// <summary>
        /// Read through enemy on every access, so it follows whatever Body the enemy currently
        /// returns.
        /// </summary>
        public EnemyBody body => enemy.Body;
        EnemyBody IContext<EnemyBody>.item => body;
        EnemyImpl IContext<EnemyImpl>.item => enemy;

        public static EnemyAIContext From(EnemyImpl user)
        {
            // Each call builds a new wrapper object.
            return new EnemyAIContext() {enemy = user};
        }
    }

    [CreateAssetMenu(menuName = "Bloodless/Enemy/Ruleset")]
    public class EnemyAIRuleset : RulesTable<
        EnemyAIRuleset,
        EnemyAIStyleSelector,
        EnemyAIContext
        >, IContextProvider
    {
        /// <summary>
        /// Keys looked up in the selector's layers; rulesets must use these exact names for styles
        /// to be found.
        /// </summary>
        public const string MovementLayer = "movement";
        public const string ActionsLayer = "actions";
    }

    public class EnemyAIStyleSelector : RuleSelector<
        EnemyAIRuleset,
        EnemyAIStyleSelector,
        EnemyAIContext
        >
    {
        private EnemyImpl user;
        private EnemyActionStyle defaultActionStyle;
        private LanraRen.Common.Movement.MovementStyle defaultMovementStyle;

        public EnemyAIStyleSelector(
            EnemyAIRuleset table,
            EnemyImpl user,
            EnemyActionStyle defaultActionStyle,
            LanraRen.Common.Movement.MovementStyle defaultMovementStyle
        ) : base(table, user.AIContext)
        {
            this.user = user;
            this.defaultActionStyle = defaultActionStyle;
            this.defaultMovementStyle = defaultMovementStyle;
        }

        /// <summary>
        /// Both flags start false, so until OnAnyChange first runs the getters return the defaults.
        /// </summary>
        private bool movementDirty = false;
        private bool actionDirty = false;

        /// <summary>
        /// Marks both styles stale; they are recomputed lazily on the next property read.
        /// </summary>
        protected override void OnAnyChange()
        {
            movementDirty = true;
            actionDirty = true;
        }

        private EnemyActionStyle actionStyleCache = null;
        private LanraRen.Common.Movement.MovementStyle moveStyleCache = null;

        public LanraRen.Common.Movement.MovementStyle MovementStyle
        {
            get
            {
                if (movementDirty)
                {
                    movementDirty = false;
                    moveStyleCache = null;
                    MovementStyleResultNode result = null;
                    // A missing layer or a result node of another type leaves the cache null,
                    // which falls back to defaultMovementStyle.
                    if (layers.ContainsKey(EnemyAIRuleset.MovementLayer))
                    {
                        result = layers[EnemyAIRuleset.MovementLayer] as MovementStyleResultNode;
                    }
                    
                    if (result != null)
                    {
                        moveStyleCache = result.movementStyle;
                        // A set id found in the current stance asset's movementStyleOverrides
                        // swaps in the mapped style; an unknown id keeps the node's own
                        // movementStyle.
                        if (!string.IsNullOrEmpty(result.id))
                        {
                            // we want an override
                            if (user.CurrentStance.asset.movementStyleOverrides.ContainsKey(result.id))
                            {
                                moveStyleCache = user.CurrentStance.asset.movementStyleOverrides[result.id];
                            }
                        }
                    }
                }
                // A null style on the result node also falls back to the default.
                return moveStyleCache ?? defaultMovementStyle;
            }
        }

        public EnemyActionStyle ActionStyle
        {
            get
            {
                if (actionDirty)
                {
                    actionDirty = false;
                    actionStyleCache = null;
                    ActionStyleResultNode result = null;
                    if (layers.ContainsKey(EnemyAIRuleset.ActionsLayer))
                    {
                        result = layers[EnemyAIRuleset.ActionsLayer] as ActionStyleResultNode;
                        actionStyleCache = (layers[EnemyAIRuleset.ActionsLayer] as ActionStyleResultNode)?.actionStyle;
                    }
                    
                    if (result != null)
                    {
                        actionStyleCache = result.actionStyle;
                        // Same override lookup as for movement, against actionStyleOverrides.
                        if (!string.IsNullOrEmpty(result.id))
                        {
                            // we want an override
                            if (user.CurrentStance.asset.actionStyleOverrides.ContainsKey(result.id))
                            {
                                actionStyleCache = user.CurrentStance.asset.actionStyleOverrides[result.id];
                            }
                        }
                    }
                }

                return actionStyleCache ?? defaultActionStyle;
            }
        }
    }

    public class EnemyContextGetter : ContextGetterNode
    {
        /// <summary>
        /// The actor must be an EnemyImpl; any other type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public override object GetContextFor(object actor)
        {
            return ((EnemyImpl) actor).AIContext;
        }
    }
}
