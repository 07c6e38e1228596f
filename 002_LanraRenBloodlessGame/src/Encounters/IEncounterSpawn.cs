using LanraRen.BloodlessGame.EnemyLogic;

namespace LanraRen.BloodlessGame.Encounters
{
	/// <summary>
	/// One spawn of a wave: which enemy, how many, where and when.
	/// </summary>
	public interface IEncounterSpawn
	{
		Encounter.SpawnPoint GetSpawnPoint(Encounter encounter);
		Enemy GetEnemyPrefab(Encounter encounter);
		int EnemyCount { get; }
		float Delay { get; }
		Spawn.DelayMode DelayMode { get; }
		/// <summary>
		/// Empty for none; otherwise the first enemy of the spawn takes this dialogue id.
		/// </summary>
		string DialogueCharId { get; }
		/// <summary>
		/// When false, a spawn point is fetched again for every enemy after the first.
		/// </summary>
		bool UseSinglePoint { get; }
	}
}
