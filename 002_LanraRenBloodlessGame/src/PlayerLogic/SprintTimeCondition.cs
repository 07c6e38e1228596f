/*
 * Passes once the player's sprint time reaches requirement, inclusive. With the default of 1, a
 * sprint time of exactly 1 already passes.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	public class SprintTimeCondition : ConditionNodeBase, IActionCondition
	{
		public float requirement = 1;
		public override IActionCondition GenerateCondition()
		{
			return this;
		}

		bool IActionCondition.Check(ActionContext context)
		{
			return context.player.SprintTime >= requirement;
		}

		void IActionCondition.OnActionTriggered(ActionContext context)
		{
		}
	}
}
