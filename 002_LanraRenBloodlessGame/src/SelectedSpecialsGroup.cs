/*
 * Lists the specials currently equipped in the shared SpecialsWardrobe, which Awake caches, as a
 * fresh array each time default items are asked for.
 */
using System.Linq;
using LanraRen.Basics;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Common.UI;

namespace LanraRen.BloodlessGame
{
	public class SelectedSpecialsGroup : GenericItemsElsGroup
    {
        private SpecialsWardrobe wardrobe;

		private void Awake()
		{
			wardrobe = MonoSingleton<BloodlessGameStateManager>.Instance.SpecialsWardrobe;
		}
        public override IDisplayableItem[] GetDefaultItems()
		{
			var elements = wardrobe.EquipedSpecials.ToArray();

			return elements;
		}
    }
}
