/*
 * Lets a UI event respawn the current in-game scene or return to the title screen, optionally
 * behind a yes/no confirmation popup. DoSceneChange raises onRespawnTriggered first, then asks the
 * current IngameScene to act according to mode.
 */
using JammerTools.Common;
using LanraRen.Common.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace LanraRen.BloodlessGame.Common
{
	public class RespawnIngameScene : MonoBehaviour
	{
		public enum Mode
		{
			Respawn, TitleScreen
		}
		public Mode mode;
		public UnityEvent onRespawnTriggered;

		public bool requireConfirmation;
		public GenericConfirmationPopup.LocalizedMesage message;
		public bool closePopupOnSceneChange;

		public void RunRespawn()
		{

			if (!requireConfirmation)
			{
				DoSceneChange();
				return;
			}
			
			// The scene change runs only when the popup reports true; a false result changes
			// nothing.
			Popup.Spawn<GenericConfirmationPopup>().Setup(message, result =>
			{
				if (result) DoSceneChange();
			});
			
		}

		private void DoSceneChange()
		{
			onRespawnTriggered.Invoke();
			var monoScene = IngameScene.GetCurrentAs<IngameScene>();
			switch (mode)
			{
				case Mode.Respawn:
					monoScene.RunRespawn();
					break;
				
				case Mode.TitleScreen:
					monoScene.GoToTitle();
					break;
			}
			
			if (closePopupOnSceneChange)
			{
				// Needs a Popup on this object or an ancestor whenever this flag is set.
				GetComponentInParent<Popup>().Close();
			}
		}
	
	}
}
