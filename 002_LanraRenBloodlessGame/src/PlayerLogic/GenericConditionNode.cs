/*
 * Condition node whose result comes from the Boolean node wired to its condition output, read
 * again on every Check. The Override connection type lets the port keep a single connection, with
 * a new link replacing the old one.
 */
using LanraRen.Common.Xnode;
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	public class GenericConditionNode : ConditionNodeBase, IActionCondition
	{
		[Node.Output(connectionType = Node.ConnectionType.Override)] public GenericConnection.Boolean condition;

		public override IActionCondition GenerateCondition()
		{
			return this;
		}

		bool IActionCondition.Check(ActionContext context)
		{
			return this.GetOutput<BooleanNode>("condition").GetValue();
		}

		void IActionCondition.OnActionTriggered(ActionContext context)
		{
		}
	}
}
