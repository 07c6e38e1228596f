/*
 * Passes when the player's body can inspect. The invert flag flips the result through XOR, so with
 * invert set the check passes only when inspecting is impossible.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	public class CanInspectConditionNode : ConditionNodeBase, IActionCondition
	{
		public bool invert;
		public override IActionCondition GenerateCondition()
		{
			return this;
		}

		bool IActionCondition.Check(ActionContext context)
		{
			return invert ^ context.player.Body.inspect.CanInspect;
		}

		void IActionCondition.OnActionTriggered(ActionContext context)
		{
		}
	}
}
