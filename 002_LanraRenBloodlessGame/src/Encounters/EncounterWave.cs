/*
 * Serializable wave of Spawn entries, handed out as IEncounterSpawn by GetSpawns, which returns
 * the array itself rather than a copy.
 */
using System;
using System.Collections.Generic;

namespace LanraRen.BloodlessGame.Encounters
{
	[Serializable]
	public class EncounterWave : IEncounterWave
	{
		public IReadOnlyList<IEncounterSpawn> GetSpawns()
		{
			return spawns;
		}

		public Spawn[] spawns = new Spawn[0];
	}
}
