namespace LanraRen.BloodlessGame.Arena
{
	/// <summary>
	/// An arena fight that can be started.
	/// </summary>
	public interface IArenaFight
	{
		ArenaFightAsset Asset { get; }
	}
}
