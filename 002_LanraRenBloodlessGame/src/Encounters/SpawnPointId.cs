using System;

namespace LanraRen.BloodlessGame.Encounters
{
	/// <summary>
	/// Serialized id of one of the spawn points of an IWithSpawnPointSet.
	/// </summary>
	[Serializable]
	public class SpawnPointId
	{
		public string id;
	}
}
