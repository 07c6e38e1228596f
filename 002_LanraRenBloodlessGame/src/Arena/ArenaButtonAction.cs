/*
 * TryRun opens a confirmation popup and returns false at once. Only a yes answer reads the
 * element's "arena-fight" data, closes the enclosing popup, loads the arena scene and plays sfx.
 */
using FMODUnity;

using LanraRen.Common.Audio;
using LanraRen.Common.UI;

namespace LanraRen.BloodlessGame.Arena
{
	public class ArenaButtonAction : ItemElActionBase
	{
		[EventRef]
		public string sfx;
		public GenericConfirmationPopup.LocalizedMesage message;
		public override bool TryRun()
		{
			Popup.Spawn<GenericConfirmationPopup>().Setup(message, result =>
			{
				if (result)
				{
					Popup popup = GetComponentInParent<Popup>();
					ArenaProgress.ArenaFight arena = GetComponent<GenericItemElement>().LocalizedItem.GetData("arena-fight") as ArenaProgress.ArenaFight;
					popup.Close();
					ArenaUtils.GoToArenaScene(arena);

					SFXHelper.PlaySound(sfx);
				}
			});
			return false;
		}
	}
}
