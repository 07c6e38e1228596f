using XNode;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	public abstract class PropertyNodeBase : Node
	{
		public PlayerActionSetGraph.Connections.Property parent;
	}
}
