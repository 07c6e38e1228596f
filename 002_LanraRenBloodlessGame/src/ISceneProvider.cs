namespace LanraRen.BloodlessGame
{
	/// <summary>
	/// Gives a portal its target scene at the moment it is used, in place of its fixed target.
	/// </summary>
	public interface ISceneProvider
	{
		string GetSceneName();
	}
}
