/*
 * On trigger, asks for confirmation. On yes, it closes the enclosing popup, loads the arena of the
 * fight ArenaProgress marks for retry, and plays sfx, so the fight comes from shared state rather
 * than from a list element.
 */
using FMODUnity;

using LanraRen.Basics;
using LanraRen.Common.Audio;
using LanraRen.Common.UI;


namespace LanraRen.BloodlessGame.Arena
{
	public class ArenaRetryTrigger : JammerTools.Common.MonoTrigger
	{
		[EventRef] public string sfx;
		public GenericConfirmationPopup.LocalizedMesage message;
		protected override void OnTriggered()
		{
			Popup.Spawn<GenericConfirmationPopup>().Setup(message, result =>
			{
				if (result)
				{
					Popup popup = GetComponentInParent<Popup>();

					IArenaFight arena = MonoSingleton<BloodlessGameStateManager>.Instance.ArenaProgress.RetryMarkedFight;
				
					popup.Close();

					ArenaUtils.GoToArenaScene(arena);

					SFXHelper.PlaySound(sfx);
				}
			});
		}
	}
}
