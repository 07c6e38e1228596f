using LanraRen.Common.Utils;

namespace LanraRen.Common.ItemSystem
{
	/// <summary>
	/// A generic class that can be used for any kind of item. SpecialsWardrobe is an instance of this class.
	/// It keeps track of which items are considered "equipped", as well as how many slots you have to equip things.
	/// </summary>
	/// <typeparam name="T">any inventory item class</typeparam>
	public class SlotCostWardrobe<T> : SlotWardrobeBase<T> where T : InventoryItemBase, ISlotCostItem
	{
		public SlotCostWardrobe(Inventory inventory, T[] allItems, int slots) : base(inventory, allItems, slots)
		{
		}

		/// <summary>
		/// An item takes as many slots as its SlotCost: a cost-2 item in a 3-slot wardrobe leaves 1
		/// free.
		/// </summary>
		protected override int GetItemCost(T item)
		{
			return item.SlotCost;
		}
	}
}
