/*
 * Fills an arena list from the shared ArenaProgress, cached in Awake, keeping only unlocked fights
 * in the order GetAllFights returns them.
 */
using System.Linq;
using LanraRen.Basics;
using LanraRen.Common.UI;

namespace LanraRen.BloodlessGame.Arena
{
	public class AvailableArenasGroup : GenericItemsElsGroup
	{
		private ArenaProgress arenaProgress;
		
		private void Awake()
		{
			arenaProgress = MonoSingleton<BloodlessGameStateManager>.Instance.ArenaProgress;
		}
        public override IDisplayableItem[] GetDefaultItems()
		{
			IDisplayableItem[] arenaUiItems = arenaProgress.GetAllFights().Where(f => f.IsUnlocked()).ToArray();
			return arenaUiItems;
		}
	}
}
