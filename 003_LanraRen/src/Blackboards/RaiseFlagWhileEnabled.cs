/*
 * Raises a FlagVariable on enable and lowers it on disable, so each component adds exactly one to
 * the count while active.
 */
using UnityEngine;

namespace LanraRen.Blackboards
{
	public class RaiseFlagWhileEnabled:MonoBehaviour
	{
		public FlagVariable variable;

		private void OnEnable()
		{
			variable.Raise();
		}

		private void OnDisable()
		{
			variable.Lower();
		}
	}
}
