using System;

namespace LanraRen.BloodlessGame.Encounters
{
	/// <summary>
	/// Serialized id of one of the entries of an IWithEnemySet's enemy set.
	/// </summary>
	[Serializable]
	public class EnemyTypeId
	{
		public string id;
	}
}
