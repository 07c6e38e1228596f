/*
 * Reads the value stored under varId in the action blackboard as a bool and XORs it with invert.
 * The entry must already hold a bool when Check runs.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	public class CheckActionBlackboardBool : ConditionNodeBase, IActionCondition
	{
		public string varId = "blocked";
		public bool invert;
		public override IActionCondition GenerateCondition()
		{
			return this;
		}

		bool IActionCondition.Check(ActionContext context)
		{
			return (bool)context.blackboard[varId] ^ invert;
		}

		void IActionCondition.OnActionTriggered(ActionContext context)
		{
		}
	}
}
