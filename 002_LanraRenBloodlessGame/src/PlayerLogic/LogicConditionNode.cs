/*
 * Combines the conditions connected to its nodes port with a LogicOps operation. GenerateCondition
 * builds a Condition that holds the children's generated conditions. That object applies the
 * operation to the children's Check results and forwards OnActionTriggered to every child. When
 * Check is called through the node itself, the tree is rebuilt on every call.
 */
using LanraRen.Common.Xnode;
using System.Linq;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	public class LogicConditionNode : ConditionNodeBase, IActionCondition
	{
		public LogicOps.Operation operation;

		[Output] public PlayerActionSetGraph.Connections.Condition nodes;

		public override IActionCondition GenerateCondition()
		{
			var conds = this.GetOutputsEnumerable<ConditionNodeBase>("nodes")
				.Select(n => n.GenerateCondition())
				.ToArray();
			return new Condition(this, conds);
		}

		bool IActionCondition.Check(ActionContext context)
		{
			return GenerateCondition().Check(context);
		}

		void IActionCondition.OnActionTriggered(ActionContext context)
		{
		}

		public class Condition : IActionCondition
		{
			private readonly IActionCondition[] conditions;
			private readonly LogicConditionNode node;

			public Condition(LogicConditionNode node, IActionCondition[] conditions)
			{
				this.node = node;
				this.conditions = conditions;
			}
			public bool Check(ActionContext context)
			{
				// Select is lazy, so LogicOps.Apply decides how many of the children actually get
				// checked.
				return LogicOps.Apply(node.operation, conditions.Select(c => c.Check(context)));
			}

			public void OnActionTriggered(ActionContext context)
			{
				foreach (var cond in conditions)
				{
					cond.OnActionTriggered(context);
				}
			}
		}
	}
}
