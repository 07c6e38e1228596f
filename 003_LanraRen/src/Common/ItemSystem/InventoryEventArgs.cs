/*
 * Event payload for an inventory change, carrying the item, the change amount, the resulting
 * balance, and whether this was the first pickup.
 */
using System;

namespace LanraRen.Common.ItemSystem
{
    public class InventoryEventArgs : EventArgs
    {
	    public bool wasFirstPickup;
		public int delta;
		public int finalBalance;
		public InventoryItemBase item;

		public InventoryEventArgs(InventoryItemBase item,
	    int finalBalance,
	    int delta, bool wasFirstPickup = false)
		{
			this.delta = delta;
			this.finalBalance = finalBalance;
			this.item = item;
			this.wasFirstPickup = wasFirstPickup;
		}
    }
}
