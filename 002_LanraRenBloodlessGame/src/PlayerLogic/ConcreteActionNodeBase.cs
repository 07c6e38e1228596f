/*
 * Base for action nodes that resolve to themselves rather than to another node. It gates the
 * action on its trigger, conditions and costs, and when triggered it collects the costs and
 * notifies the conditions. Init gathers costs, follow-up options and action types from the node's
 * graph connections, and Run hands the node to the actions controller.
 */
using System.Collections.Generic;
using System.Linq;
using LanraRen.Common.Xnode;
using XNode;
using UnityEngine;
using Object = UnityEngine.Object;


namespace LanraRen.BloodlessGame.PlayerLogic
{
    public abstract class ConcreteActionNodeBase : PlayerActionNodeBase
    {
        [SerializeField] private ActionType actionType = ActionType.Dash;

        [Output]
        public PlayerActionSetGraph.Connections.Action next;

        [Output(connectionType = ConnectionType.Override, backingValue = ShowBackingValue.Never)]
        public PlayerActionSetGraph.Connections.Result result;

        [Output]
        public PlayerActionSetGraph.Connections.Cost costs;

        private IActionCost[] Costs { get; set; }

        private HashSet<ActionType> types;

        public override bool HasType(ActionType t, ActionContext context) => types.Contains(t);
        public override bool IsInstant(ActionContext context) => GetResult().IsInstant;

        public override bool Check(ActionContext context, bool isLink = false)
        {
            // A link has already matched the trigger, so only conditions and costs are checked
            // here. Empty condition or cost lists pass.
            return (isLink || Trigger.Check(context)) &&
                   Conditions.All(c => c.Check(context)) &&
                   Costs.All(c => c.CanCollect(context));
        }

        protected override void RunTriggerEffects(ActionContext context)
        {
            // Trigger effects are skipped for linked runs, matching Check, which also skipped the
            // trigger test for links.
            if (!context.fromLink)
                Trigger.OnTriggered(context);
            
            foreach (var cost in Costs)
            {
                cost.Collect(context);
            }
            
            foreach (var condition in Conditions)
            {
                condition.OnActionTriggered(context);
            }
        }

        protected override void Init()
        {
            base.Init();
            _ActiveCount = 0;
            // Union also drops any cost that compares equal to one already present.
            Costs = BuildCosts()
                .Union(BuildInnateCosts())
                .ToArray();
            // Replaces the empty options set by base.Init with the nodes connected to next.
            NextOptions = BuildOptions();

            var actionTypes = this.GetOutputsArray<ActionTypePropertyNode>("properties")
                .Select(p => p.type);

            types = new HashSet<ActionType>(actionTypes);

            // The serialized actionType is always included alongside the types from connected
            // property nodes.
            types.Add(actionType);
        }
        

        public override void Run(ActionContext context)
        {
            context.actionsController.OnConcreteNodeRun(this);
        }

        public ResultNodeBase GetResult() => this.GetOutput<ResultNodeBase>("result");

        public override ConcreteActionNodeBase GetConcreteNode(ActionContext context)
        {
            return this;
        }

        private PlayerActionNodeBase[] BuildOptions()
        {
            return this.GetOutputsArray<PlayerActionNodeBase>("next");
        }

        private IEnumerable<IActionCost> BuildCosts()
        {
            return this.GetOutputsArray<CostNodeBase>("costs")
                .Select(n => n.GenerateCost());
        }
    }
}
