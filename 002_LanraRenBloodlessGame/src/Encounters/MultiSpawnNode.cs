/*
 * xNode node data for a timed spawn at one spawn point. It lists several enemy types, each with a
 * count defaulting to one, and is chained through previous and next connections.
 */
using LanraRen.Common.Xnode;
using XNode;

namespace LanraRen.BloodlessGame.Encounters
{
	public class MultiSpawnNode : Node
	{
        public SpawnConnection previous; 

        public SpawnConnection next;

        public float delay;
		public SpawnPointId spawnPoint;

        public SpawnTest[] spawnTest;
    }
    [System.Serializable]
    public class SpawnTest
    {
        public EnemyTypeId spawnedUnit;
        public int howMany=1;
    }
}
