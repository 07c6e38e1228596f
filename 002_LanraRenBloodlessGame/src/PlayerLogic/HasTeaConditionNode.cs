/*
 * Condition node that passes whenever the player reports it can use an item. The value is read
 * again from the player on every check.
 */
using LanraRen.Common.Xnode;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	public class HasTeaConditionNode : ConditionNodeBase, IActionCondition
	{
		public override IActionCondition GenerateCondition()
		{
			return this;
		}

		bool IActionCondition.Check(ActionContext context)
		{
			return context.player.CanUseItem;
		}

		void IActionCondition.OnActionTriggered(ActionContext context)
		{
		}
	}
}
