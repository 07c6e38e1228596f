/*
 * Settings asset giving RumbleManager its fallback pattern and the boolean variable that switches
 * rumble on or off.
 */
using LanraRen.Blackboards;
using UnityEngine;

namespace LanraRen.Common.Rumble
{
	[CreateAssetMenu(menuName = "Common/Configs/Rumble")]
	public class RumbleSettings : ScriptableObject
	{
		public RumblePattern defaultRumblePattern;
		public BoolVariable rumbleEnabledVar;
	}
}
