/*
 * Trigger nodes decide whether the event stored in an ActionContext fires an action. Each node
 * builds an IActionTrigger. Charge release matches the input command and a minimum charge. Simple
 * input delegates to InputTrigger. Automatic fires on an ActionFinishedEvent, so it can chain an
 * action after the previous one ends without new input.
 */
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.BloodlessGame.PlayerItems;
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame.PlayerLogic
{
public class ReleaseChargeTriggerNode : ActionTriggerNodeBase
{
	public InputCommand input;
	public float requirement = 1;
	
	public override IActionTrigger BuildTrigger()
	{
		return new Trigger(this);
	}

	public class Trigger : ActionTriggerBase<ReleaseChargeEvent>
	{
		ReleaseChargeTriggerNode owner;
		public Trigger(ReleaseChargeTriggerNode owner)
		{
			this.owner = owner;
		}
		protected override bool Check(ActionContext context, ReleaseChargeEvent t)
		{
			// Charge equal to the requirement passes, so with the default of 1 a charge of exactly
			// 1 fires.
			return t.input == owner.input && t.charge >= owner.requirement;
		}
		protected override void OnTriggered(ActionContext context, ReleaseChargeEvent @event)
		{
			
		}
	}
}
public class SimpleInputTriggerNode : ActionTriggerNodeBase
{
	public ComboInputDescription inputTrigger;

	public override IActionTrigger BuildTrigger()
	{
		return new InputTrigger(inputTrigger);
	}
}
public class AutomaticTriggerNode : ActionTriggerNodeBase
{
	public override IActionTrigger BuildTrigger()
	{
		return new Trigger(this);
	}
	
	private class Trigger : IActionTrigger
	{
		private AutomaticTriggerNode automaticTriggerNode;

		public Trigger(AutomaticTriggerNode automaticTriggerNode)
		{
			this.automaticTriggerNode = automaticTriggerNode;
		}

		public bool Check(ActionContext context)
		{
			return context.Event is ActionFinishedEvent;
		}

		public void OnTriggered(ActionContext context)
		{
		}
	}
}
}
