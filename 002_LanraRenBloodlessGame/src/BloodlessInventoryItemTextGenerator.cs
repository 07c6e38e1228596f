/*
 * Supplies the "amount" text for displayed items and returns null for every other id. The item is
 * used directly if it is an inventory item, otherwise its "item" data is tried, and the count
 * comes from whichever inventory BloodlessUtils resolves for it.
 */
using LanraRen.Common.Audio;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.UI;
using LanraRen.Common.Utils;

namespace LanraRen.BloodlessGame
{
    public class BloodlessInventoryItemTextGenerator : ItemDataFinderBase
	{
		public override object TryGetData(IDisplayableItem item, string id)
		{
			if (id == "amount")
			{
				var inventoryItem = item as InventoryItemBase;

				if (inventoryItem == null)
				{
					inventoryItem = item.GetData("item") as InventoryItemBase;
				}
				
                if (inventoryItem != null)
                {
	                // Unique key items show no count.
	                if (item is PlayerItems.KeyItem keyItem && keyItem.unique)
	                {
		                return null;
	                }
	                
                    return BloodlessUtils.GetInventory(inventoryItem).GetItemCount(inventoryItem).ToString();
                }
                else
                {
                    return null;
                }
			}
            
			return null;
        }
	}
}
