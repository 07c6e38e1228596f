/*
 * When triggered, sets targets active from a BoolVariable's defaultValue field, not from its
 * current blackboard value.
 */
using JammerTools.Common;
using UnityEngine;

namespace LanraRen.Blackboards
{
	public class ToggleByVarDefaultValue : MonoTrigger
	{
		public BoolVariable variable;
		public bool invert;
		public GameObject[] targets;

		protected override void OnTriggered()
		{
			foreach (var t in targets)
			{
				// For example, defaultValue true with invert set deactivates every target.
				t.gameObject.SetActive(variable.defaultValue ^ invert);
			}
		}
	}
}
