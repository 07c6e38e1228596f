/*
 * Link node that always leads to a fixed serialized target and builds its trigger from the node on
 * its trigger port. It also adds one innate condition, an IsEnabledCondition built from that
 * target.
 */
using LanraRen.Common.Xnode;
using System.Collections.Generic;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	public class ReferenceNodeLink : PlayerLinkNodeBase
	{
		public PlayerActionNodeBase target;
		[Output]
		public PlayerActionSetGraph.Connections.Trigger trigger;
		public override PlayerActionNodeBase GetLinkTarget(ActionContext context)
		{
			return target;
		}

		protected override IActionTrigger BuildTrigger()
		{
			return this.GetOutput<ActionTriggerNodeBase>("trigger")?.BuildTrigger();
		}

		protected override IEnumerable<IActionCondition> BuildInnateConditions()
		{
			return new IActionCondition[] { new IsEnabledCondition(target) };
		}
	}
}
