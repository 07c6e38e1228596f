/*
 * Graph node attached to an action's properties output and read back through GetProperty.
 */
using XNode;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	public abstract class PropertyNodeBase : Node
	{
		[Input]
		public PlayerActionSetGraph.Connections.Property parent;
	}
}
