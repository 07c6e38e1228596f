/*
 * Owns one Inventory per configured id, plus a default inventory for items whose id is empty, and
 * routes each item to its inventory by InventoryID. Saving and loading go through a dictionary of
 * per-inventory save data keyed by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.Common.ItemSystem
{
	public class InventorySet
	{
		[Serializable]
		public class Setup
		{
			public string[] inventoryIds;
		}

		[Serializable]
		public class SaveData
		{
			public Dictionary<string, Inventory.SaveData> inventories;
		}

		private Inventory defaultInventory;
		private Dictionary<string, Inventory> inventoryTable = new Dictionary<string, Inventory>();
		private Setup setup;

		public InventorySet(Setup setup)
		{
			this.setup = setup;
			// Duplicate ids in the setup make ToDictionary throw.
			inventoryTable = setup.inventoryIds
								  .ToDictionary(id => id,
				id => new Inventory(id));
			defaultInventory = new Inventory("");
		}

		public Inventory GetInventoryFor(InventoryItemBase item)
		{
			return GetInventory(item.InventoryID);
		}

		public Inventory GetInventory(string id)
		{
			if (!string.IsNullOrEmpty(id))
			{
				// An id not listed in the setup throws KeyNotFoundException.
				return inventoryTable[id];
			}
			return defaultInventory;
		}

		public void LoadSaveData(SaveData saveData, InventoryItemRefs inventoryItemRefs)
		{
			foreach (var pair in saveData.inventories)
			{
				// A saved inventory whose id is not in the current setup throws here.
				inventoryTable[pair.Key].Load(pair.Value, inventoryItemRefs.allItems.GetDictionary());
			}
		}

		public void Reset()
		{
			// Save, load and Reset all go through inventoryTable, so the default inventory takes
			// no part in them.
			foreach (Inventory inventory in inventoryTable.Values)
			{
				inventory.Reset();
			}
		}

		public SaveData GetSaveData()
		{
			var data = new SaveData { inventories = new Dictionary<string, Inventory.SaveData>() };
			foreach (var pair in inventoryTable)
			{
				data.inventories.Add(pair.Key, pair.Value.GetSaveData());
			}
			return data;
		}
	}
}
