/*
 * Passes unless the player's stamina is stunned, so any action wired to this condition is blocked
 * while stamina is in that state.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	public class HasStaminaCondition : ConditionNodeBase, IActionCondition
	{
		public override IActionCondition GenerateCondition()
		{
			return this;
		}

		bool IActionCondition.Check(ActionContext context)
		{
			return !context.player.Body.stamina.IsStunned;
		}

		void IActionCondition.OnActionTriggered(ActionContext context)
		{
		}
	}
}
