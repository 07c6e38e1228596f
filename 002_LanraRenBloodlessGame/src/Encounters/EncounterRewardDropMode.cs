namespace LanraRen.BloodlessGame.Encounters
{
	/// <summary>
	/// Where EncounterReward drops its items.
	/// </summary>
	public enum EncounterRewardDropMode
	{
		LastEnemyPosition,
		PlayerPosition,
		SpecificPosition
	}
}
