/*
 * Supplies the default items for this UI group: every item in the game state's "skills" inventory,
 * as displayable items.
 */
using System.Linq;
using LanraRen.Basics;
using LanraRen.Common.UI;

namespace LanraRen.BloodlessGame
{
    public class RoguelikeUpgradeUIElsSpawner : GenericItemsElsGroup
    {
        public override IDisplayableItem[] GetDefaultItems()
        {
            var skillInventory = MonoSingleton<BloodlessGameStateManager>.Instance.InventorySet.GetInventory("skills");
            return skillInventory.AllItems.ToArray<IDisplayableItem>();
        }
    }
}
