namespace LanraRen.BloodlessGame.Encounters
{
	/// <summary>
	/// An owner whose spawn point ids give the choices for SpawnPointId fields.
	/// </summary>
	public interface IWithSpawnPointSet
	{
		string[] spawnPoints { get; }
	}
}
