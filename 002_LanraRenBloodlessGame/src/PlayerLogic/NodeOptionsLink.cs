/*
 * Link node that picks its target from the actions wired to the options port, trying them from
 * highest to lowest Priority. It chooses the first option that is enabled in the actions
 * controller and passes its own Check. If none qualifies, it returns the highest-priority option
 * anyway.
 */
using LanraRen.Common.Xnode;
using System.Linq;
using System.Collections.Generic;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	public class NodeOptionsLink : PlayerLinkNodeBase
	{
		[Output]
		public PlayerActionSetGraph.Connections.Action options;
		[Output]
		public PlayerActionSetGraph.Connections.Trigger trigger;

		public override PlayerActionNodeBase GetLinkTarget(ActionContext context)
		{
			PlayerActionNodeBase[] actions = GetOptions().ToArray();
			PlayerActionNodeBase selected = actions.FirstOrDefault(n => PeformCheck(context, n));
			if (selected != null) return selected;
			// First throws when no options are connected at all.
			return actions.First();
		}
		private bool PeformCheck(ActionContext context, PlayerActionNodeBase target)
		{
			if (target is ConcreteActionNodeBase cab && !context.actionsController.IsActionEnabled(cab))
			{
				return false;
			}
			return target.Check(context, true);
		}

		public IEnumerable<PlayerActionNodeBase> GetOptions()
		{
			return this.GetOutputsEnumerable<PlayerActionNodeBase>("options").OrderByDescending(n => n.Priority);
		}

		protected override IActionTrigger BuildTrigger()
		{
			return this.GetOutput<ActionTriggerNodeBase>("trigger")?.BuildTrigger();
		}
	}
}
