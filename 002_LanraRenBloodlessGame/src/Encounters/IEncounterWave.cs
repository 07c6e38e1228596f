using System.Collections.Generic;

namespace LanraRen.BloodlessGame.Encounters
{
	/// <summary>
	/// One wave of an encounter: the spawns that EncounterWaveCommand runs.
	/// </summary>
	public interface IEncounterWave
	{
		IReadOnlyList<IEncounterSpawn> GetSpawns();
	}
}
