/*
 * Tracks which owned items of type T are equipped against a slot budget, with the cost of each
 * item supplied by subclasses. Equip and Unequip update the list, recompute UsedSlots as the sum
 * of costs, call the subclass hook, and then raise the item event and AnyChanges. The IWardrobe
 * members accept UI objects and convert them to T through CastItemObj. Save data stores the slot
 * total and the ids of equipped items, which are resolved back through InventoryItemRefs on load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraRen.Common.Debugging;
using LanraRen.Common.UI;
using TMPro;
using UnityEngine;

namespace LanraRen.Common.ItemSystem
{
	/// <summary>
	/// A generic class that can be used for any kind of item. SpecialsWardrobe is an instance of this class.
	/// It keeps track of which items are considered "equipped", as well as how many slots you have to equip things.
	/// </summary>
	/// <typeparam name="T">any inventory item class</typeparam>
	public abstract class SlotWardrobeBase<T> : IWardrobe where T : InventoryItemBase
	{
		[Serializable]
		public class SaveData
		{
			public int slots;
			public string[] equippedItems;
		}

		private readonly List<T> equippedItems = new List<T>();
		private T[] allItems;
		private readonly int startingSlots;
		public Inventory inventory { get; private set; }

		public int TotalSlots { get; private set; }

		public int UsedSlots { get; private set; }

		public int RemainingSlots => TotalSlots - UsedSlots;

		public IEnumerable<T> Equipped => equippedItems;

		public IEnumerable<T> AllItems => allItems;

		protected abstract int GetItemCost(T item);

		public bool IsEquipped(T item)
		{
			return equippedItems.Contains(item);
		}

		/// <summary>
		/// Equip does not check this itself, so callers check CanEquip first to keep UsedSlots
		/// within TotalSlots. For example, with 3 total slots and 2 used, an item costing 2 fails.
		/// </summary>
		public virtual bool CanEquip(T item)
		{
			return !IsEquipped(item) && inventory.HasItem(item) && (GetItemCost(item) <= RemainingSlots);
		}

		public void Equip(T item)
		{
			equippedItems.Add(item);
			RefreshUsedSlots();
			OnEquip(item);
			ItemEquipped?.Invoke(item);
			AnyChanges?.Invoke();
		}

		public void Unequip(T item)
		{
			equippedItems.Remove(item);
			RefreshUsedSlots();
			OnUnequip(item);
			ItemUnequipped?.Invoke(item);
			AnyChanges?.Invoke();
		}

		public bool IsOwned(T item)
		{
			return inventory.HasItem(item);
		}

		public event Action AnyChanges;
		public event Action<T> ItemEquipped;
		public event Action<T> ItemUnequipped;

		public SlotWardrobeBase(Inventory inventory, T[] allItems, int slots)
		{
			this.inventory = inventory;
			this.allItems = allItems;
			TotalSlots = slots;
			startingSlots = slots;
		}

		protected virtual void OnEquip(T item)
		{
		}

		protected virtual void OnUnequip(T item)
		{
		}

		/// <summary>
		/// Changing the total never unequips anything, so RemainingSlots goes negative if
		/// SetMaxSlots lowers the total below UsedSlots.
		/// </summary>
		public void IncreaseSlots()
		{
			TotalSlots++;
		}

		public void SetMaxSlots(int value)
		{
			TotalSlots = value;
		}

		public void UnlockAll()
		{
			// ToArray fixes the list of missing items before Add changes the inventory that the
			// filter reads.
			foreach (T item in AllItems.Where(i => !(inventory.HasItem(i))).ToArray())
			{
				inventory.Add(item, 1);
			}
		}

		public void Reset()
		{
			// The equipped list is copied because Unequip removes from it during the loop;
			// TotalSlots is left unchanged.
			List<T> currentlyEquipped = Equipped.ToList();
			foreach (T item in currentlyEquipped)
			{
				Unequip(item);
			}
			currentlyEquipped.Clear();
		}

		private void RefreshUsedSlots()
		{
			// For example, items costing 2 and 1 give a UsedSlots of 3; with SlotWardrobe's cost
			// of 1, this is a plain count.
			UsedSlots = equippedItems.Sum(GetItemCost);
		}

		bool IWardrobe.CanEquip(object displayItem)
		{
			T item = CastItemObj(displayItem);
			// T is a UnityEngine.Object, so this uses its bool conversion, which is false for null
			// or destroyed items.
			return item && (CanEquip(item));
		}

		bool IWardrobe.IsEquipped(object displayItem)
		{
			T item = CastItemObj(displayItem);
			return item && IsEquipped(item);
		}

		void IWardrobe.Equip(object displayItem)
		{
			T item = CastItemObj(displayItem);
			Equip(item);
		}

		void IWardrobe.Unequip(object displayItem)
		{
			T item = CastItemObj(displayItem);
			Unequip(item);
		}

		/// <summary>
		/// Tries a direct cast first, then asks a displayable for its "item" data and retries;
		/// anything else logs a warning and yields null.
		/// </summary>
		public T CastItemObj(object item)
		{
			switch (item)
			{
				case T castedItem:
					return castedItem;
				case IDisplayableItem displayableItem:
					return CastItemObj(displayableItem.GetData("item"));
				default:
					TalsaVikDebugging.LogWarning($"Failed cast of {item} in SpecialsWardrobe");
					return null;
			}
		}

		public SaveData GetSaveData()
		{
			return new SaveData
			{
				slots = TotalSlots,
				equippedItems = Equipped.Select(t => t.Id).ToArray()
			};
		}

		/// <summary>
		/// Each item goes through Equip, so events fire per item, CanEquip is skipped, and items
		/// are appended to whatever is already equipped.
		/// </summary>
		public void LoadSaveData(SaveData saveData, InventoryItemRefs itemRefs)
		{
			TotalSlots = saveData.slots;
			foreach (string itemId in saveData.equippedItems)
			{
				Equip((T) itemRefs[itemId]);
			}
		}

	}
}
