using LanraRen.Common.Utils;

namespace LanraRen.Common.ItemSystem
{
	/// <summary>
	/// A generic class that can be used for any kind of item. SpecialsWardrobe is an instance of this class.
	/// It keeps track of which items are considered "equipped", as well as how many slots you have to equip things.
	/// </summary>
	/// <typeparam name="T">any inventory item class</typeparam>
	public class SlotWardrobe<T> : SlotWardrobeBase<T> where T : InventoryItemBase
	{
		public SlotWardrobe(Inventory inventory, T[] allItems, int slots) : base(inventory, allItems, slots)
		{
		}

		/// <summary>
		/// Every item takes one slot, so TotalSlots is the most items that can be equipped at once.
		/// </summary>
		protected override int GetItemCost(T item)
		{
			return 1;
		}
	}
}
