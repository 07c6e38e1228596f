/*
 * Continuity action that turns rain on or off through the dialogue command helper when fired.
 */
using LanraRen.BloodlessGame.Content;
using LanraRen.Common.Dialogue;
using Yarn.Unity;

namespace LanraRen.BloodlessGame
{
	public class RainToggleAction : ContinuityActionNode
	{
		public bool value;
		
		protected override void Fire()
		{
			BloodlessDialogueCommands.SetRainActive(value);
		}
	}
}
