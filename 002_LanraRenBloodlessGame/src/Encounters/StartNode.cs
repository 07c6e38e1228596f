/*
 * xNode node types for an encounter sequence: a start node with one outgoing sequence port, and
 * wave nodes chained by prev and next ports. The two empty classes serve only as port value types.
 */
using XNode;

namespace LanraRen.BloodlessGame.Encounters
{
	public class WaveNode :Node
	{
		/// <summary>
		/// Override connections replace any existing link, so each port holds at most one
		/// connection. The input field shows in the inspector only while it is unconnected.
		/// </summary>
		[Input(backingValue = ShowBackingValue.Unconnected, connectionType = ConnectionType.Override)] public SequenceConnection prev; 

		[Output(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override)] public SequenceConnection next;
        public SpawnConnection spawns;
    }
    public class StartNode : Node
    {


        [Output(backingValue = ShowBackingValue.Never, connectionType = ConnectionType.Override)] public SequenceConnection next;
	}

    [System.Serializable]
    public class SpawnConnection
    {
    }
    [System.Serializable]
    public class SequenceConnection
    {
    }
}
