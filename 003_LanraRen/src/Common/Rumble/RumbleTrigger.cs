/*
 * When triggered, starts a rumble with patternOverride; if it is left empty, RumbleManager uses
 * its default pattern.
 */
using JammerTools.Common;
using LanraRen.Basics;

namespace LanraRen.Common.Rumble
{
	public class RumbleTrigger : MonoTrigger
	{
		public RumblePattern patternOverride;
		
		protected override void OnTriggered()
		{
			RumbleManager.Instance.BeginRumble(patternOverride);
		}
	}
}
