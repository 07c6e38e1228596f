/*
 * The root node of an action graph collects the action nodes wired to its next output and caches
 * them as Options when the node initialises. PlayerActionsController uses these as the graph's
 * starting options.
 */
using LanraRen.Common.Xnode;
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame.PlayerLogic
{
public class PlayerActionRootNode : Node
{
	[Output]
	public PlayerActionSetGraph.Connections.Action next;

	public PlayerActionNodeBase[] Options { get; private set; }

	public override object GetValue(NodePort port)
	{
		return null;
	}
	
	protected override void Init()
	{
		Options = BuildOptions();
	}

	private PlayerActionNodeBase[] BuildOptions()
	{
		return this.GetOutputsArray<PlayerActionNodeBase>(nameof(next));
	}
}
}
