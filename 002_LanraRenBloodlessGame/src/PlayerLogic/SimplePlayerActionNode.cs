/*
 * Concrete action whose trigger is an InputTrigger built from its serialized combo input
 * description.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	public class SimplePlayerActionNode : ConcreteActionNodeBase
	{
		public ComboInputDescription inputTrigger;

		protected override IActionTrigger BuildTrigger()
		{
			return new InputTrigger(inputTrigger);
		}
	}
}
