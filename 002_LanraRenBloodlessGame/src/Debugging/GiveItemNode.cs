/*
 * Adds a set amount of one item to the inventory that BloodlessUtils returns for that item.
 */
using LanraRen.Common.ItemSystem;
using LanraRen.Common.UI;

namespace LanraRen.BloodlessGame.Debugging
{
    public class GiveItemNode : ActionButtonActionNodeBase
    {
        public InventoryItemBase item;
        public int amount = 1;

        public override void Fire()
        {
            var inventory = BloodlessUtils.GetInventory(item);
            inventory.Add(item, amount);
        }
    }
}
