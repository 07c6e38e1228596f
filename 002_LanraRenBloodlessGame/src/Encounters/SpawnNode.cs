using LanraRen.Common.Xnode;
using XNode;

namespace LanraRen.BloodlessGame.Encounters
{

	/// <summary>
	/// Editor graph node for a single spawn step of one enemy type.
	/// </summary>
	public class SpawnNode : Node
	{
		public SpawnConnection previous; 

        public SpawnConnection next;
		/// <summary>
		/// Delay from the previous spawn
		/// </summary>
		public float delay;
		public SpawnPointId spawnPoint;

		public EnemyTypeId spawnTest;
	}
}
