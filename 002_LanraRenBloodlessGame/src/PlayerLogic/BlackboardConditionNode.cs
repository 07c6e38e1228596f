/*
 * Condition node that acts as its own runtime condition and passes the check on to a serialized
 * blackboard Condition. Unity calls OnValidate when inspector values change, and that refreshes
 * the condition.
 */
using LanraRen.Blackboards;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	public class BlackboardConditionNode : ConditionNodeBase, IActionCondition
	{
		public Condition condition;
		public override IActionCondition GenerateCondition()
		{
			return this;
		}

		public bool Check(ActionContext context)
		{
			return condition.PerformCheck();
		}

		public void OnActionTriggered(ActionContext context)
		{
		}

		private void OnValidate()
		{
			condition.Refresh();
		}
	}
}
