/*
 * Root of all player action graph nodes. Init builds the trigger, resets the active count, clears
 * the follow-up options, and gathers conditions from connected condition nodes plus any innate
 * ones. Subclasses decide how to check, which concrete node they resolve to and how to run.
 * OnTriggered adds the node's combo value to the controller before the subclass's trigger effects
 * run.
 */
using System.Collections.Generic;
using System.Linq;
using LanraRen.Common.Xnode;
using XNode;
using UnityEngine;
using Object = UnityEngine.Object;


namespace LanraRen.BloodlessGame.PlayerLogic
{
    public abstract class PlayerActionNodeBase : Node
    {
        [SerializeField] private int priority = 10;
        [SerializeField] private float comboValue = 0;

        [Input]
        public PlayerActionSetGraph.Connections.Action previous;
        [Output]
        public PlayerActionSetGraph.Connections.Property properties;
        [Output]
        public PlayerActionSetGraph.Connections.Condition conditions;
        protected IActionCondition[] Conditions { get; set; }
        protected abstract IActionTrigger BuildTrigger();
        /// <summary>
        /// Every set raises the static _EditorRepaint flag, which is shared by all nodes of every
        /// graph.
        /// </summary>
        public int _ActiveCount
        {
            get => _activeCount;
            set
            {
                _EditorRepaint = true;
                _activeCount = value;
            }
        }

        public IActionTrigger Trigger { get; private set; }

        public PlayerActionNodeBase[] NextOptions { get; protected set; }
        public int Priority => priority;
        /// <summary>
        /// Assumes the node belongs to a PlayerActionSetGraph; the cast throws otherwise.
        /// </summary>
        public PlayerActionRootNode actionSetInfo => ((PlayerActionSetGraph) graph).info;
        public abstract bool IsInstant(ActionContext context);
        
        public static bool _EditorRepaint;

        private int _activeCount;

        public abstract bool HasType(ActionType t, ActionContext context);

        protected virtual IEnumerable<IActionCondition> BuildInnateConditions() => Enumerable.Empty<IActionCondition>();
        protected virtual IEnumerable<IActionCost> BuildInnateCosts() => Enumerable.Empty<IActionCost>();

        protected override void Init()
        {
            _ActiveCount = 0;
            Trigger = BuildTrigger();
            NextOptions = new PlayerActionNodeBase[] { };
            // Union drops duplicates by equality, and conditions built from the graph come before
            // innate ones.
            Conditions = BuildConditions().Union(BuildInnateConditions()).ToArray();
        }

        public abstract bool Check(ActionContext context, bool isLink = false);
        protected IEnumerable<IActionCondition> BuildConditions()
        {
            return this.GetOutputsArray<ConditionNodeBase>("conditions")
                .Select(n => n.GenerateCondition());
        }

        public T GetProperty<T>() where T : PropertyNodeBase
        {
            return this.GetOutput<T>("properties");
        }

        public void OnTriggered(ActionContext context)
        {
            context.actionsController.ComboValue += comboValue;
            RunTriggerEffects(context);
        }

        protected abstract void RunTriggerEffects(ActionContext context);
        /// <summary>
        /// Ports carry no data; connections only express the graph's structure.
        /// </summary>
        public override object GetValue(NodePort port)
        {
            return null;
        }

        public virtual string GetPrettyName()
        {
            // For example, a node named Slash of type SlashNode gives Slash(Namespace.SlashNode),
            // because GetType prints the full type name.
            return $"{name}({GetType()})";
        }

        public abstract ConcreteActionNodeBase GetConcreteNode(ActionContext context);
        public abstract void Run(ActionContext context);
    }
}
