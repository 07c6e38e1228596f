/*
 * Lists the trinkets currently equipped in the shared TrinketWardrobe, read on every call.
 */
using System.Linq;
using LanraRen.Basics;
using LanraRen.Common.UI;

namespace LanraRen.BloodlessGame
{
	public class TrinketUIElsSpawner : GenericItemsElsGroup
    {
        public override IDisplayableItem[] GetDefaultItems()
		{
			IDisplayableItem[] trinkets = MonoSingleton<BloodlessGameStateManager>.Instance.TrinketWardrobe.Equipped.ToArray();

			return trinkets;
		}
    }
}
