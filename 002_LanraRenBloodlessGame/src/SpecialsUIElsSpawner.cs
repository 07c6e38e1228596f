/*
 * Lists the equipped specials, reading the wardrobe from the game state manager on every call
 * instead of caching it.
 */
using System.Linq;
using LanraRen.Basics;
using LanraRen.Common.UI;

namespace LanraRen.BloodlessGame
{
	public class SpecialsUIElsSpawner : GenericItemsElsGroup
    {
        public override IDisplayableItem[] GetDefaultItems()
		{
			IDisplayableItem[] specialsUIEls = MonoSingleton<BloodlessGameStateManager>.Instance.SpecialsWardrobe.EquipedSpecials.ToArray();
			
			return specialsUIEls;
		}
    }
}
