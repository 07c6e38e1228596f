/*
 * Concrete action that carries a display name and a sprite. Its trigger never fires, because
 * FakeTrigger.Check always returns false, so this trigger alone never starts the action.
 */
using LanraRen.Common.Xnode;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	public class SpecialAttackActionNode : ConcreteActionNodeBase
	{
		[SerializeField] private string displayName;
		[SerializeField] private Sprite sprite;

		public string DisplayName => displayName;
		public Sprite Sprite => sprite;

		protected override IActionTrigger BuildTrigger()
		{
			return new FakeTrigger();
		}

		private class FakeTrigger : IActionTrigger
		{
			public bool Check(ActionContext context)
			{
				return false;
			}

			public void OnTriggered(ActionContext context)
			{
			}
		}
	}
}
