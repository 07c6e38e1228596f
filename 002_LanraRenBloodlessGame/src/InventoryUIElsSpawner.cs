/*
 * Lists items of the inventories named in inventoryIds, concatenated in that order, keeping each
 * item that has a count above zero or is flagged ShowAfterConsumed. A repeated id lists its items
 * twice.
 */
using System.Linq;
using LanraRen.Basics;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.UI;

namespace LanraRen.BloodlessGame
{
	public class InventoryUIElsSpawner : GenericItemsElsGroup
	{
		public string[] inventoryIds;

		public override IDisplayableItem[] GetDefaultItems()
		{
			InventorySet set = MonoSingleton<BloodlessGameStateManager>.Instance.InventorySet;

			var items = inventoryIds.SelectMany(id =>
			{
				var inventory = set.GetInventory(id);
				
				return inventory.AllItems.Where(i => i.ShowAfterConsumed || inventory.GetItemCount(i) > 0);

			}).ToArray();

			return items;
		}
	}
}
