/*
 * On trigger, moves to targetScene behind the fade overlay and then disables itself.
 */
using JammerTools.Common;
using LanraRen.Basics;
using LanraRen.BloodlessGame.UI;
using LanraRen.GameStructure;

namespace LanraRen.BloodlessGame
{
	public class SceneChangeTrigger : MonoTrigger
	{
		public string targetScene;

		public bool fadeInstant;

		protected override void OnTriggered()
		{
			// If the overlay is already shown, the fade is skipped. Otherwise fadeInstant passes 0
			// as the fade time, and false passes null.
			if (MonoSingleton<FadeOutOverlay>.Instance.IsShown)
			{
				DoTransition();
			}
			else
			{
				MonoSingleton<FadeOutOverlay>.Instance.FadeShow(DoTransition, fadeInstant ? 0 : (float?)null);
			}
		}

		private void DoTransition()
		{
			MonoSingleton<MonoSceneManager>.Instance.SpawnAt(targetScene, null);

			enabled = false;
		}
	}
}
