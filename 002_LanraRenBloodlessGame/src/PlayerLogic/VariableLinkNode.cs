/*
 * Link node whose target is read from a PlayerActionNodeVariable's Value each time a link target
 * is requested. Its trigger is built from the node on its trigger port.
 */
using LanraRen.Common.Xnode;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	public class VariableLinkNode : PlayerLinkNodeBase
	{
		public PlayerActionNodeVariable target;

		[Output]
		public PlayerActionSetGraph.Connections.Trigger trigger;

		public override PlayerActionNodeBase GetLinkTarget(ActionContext context)
		{
			return target.Value;
		}

		protected override IActionTrigger BuildTrigger()
		{
			return this.GetOutput<ActionTriggerNodeBase>("trigger")?.BuildTrigger();
		}
	}
}
