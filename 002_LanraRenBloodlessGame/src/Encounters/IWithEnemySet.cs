namespace LanraRen.BloodlessGame.Encounters
{
	/// <summary>
	/// An owner whose enemy set gives the choices for EnemyTypeId fields.
	/// </summary>
	public interface IWithEnemySet
	{
		EnemySet profile { get; }
	}
}
