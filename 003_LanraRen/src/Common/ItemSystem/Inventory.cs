/*
 * Tracks item counts for one inventory and raises events when items are added or spent. Add and
 * Spend first call the item's own OnAcquired or OnSpent hook, then fire ItemPickedUp or ItemSpent,
 * then ItemAmountChanged. A count of zero marks an item as known but not held, while a missing key
 * marks it as never seen. Load and Reset replace or empty the counts without firing any events.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LanraRen.Common.ItemSystem
{
    public class Inventory
    {
        public event InventoryAction ItemPickedUp;
        public event InventoryAction ItemSpent;
        public event InventoryAction ItemAmountChanged;

        private string id;
        /// <summary>
        /// Maps each item to its count; a key with zero means the item is known but none is held,
        /// which is the state RegisterKnown leaves.
        /// </summary>
        private Dictionary<InventoryItemBase, int> items = new Dictionary<InventoryItemBase, int>();

        public Inventory(string id)
        {
            this.id = id;
        }

        public void Add(InventoryItemBase item, int amount)
        {
            var isNewItem = false;

            // A new item is seeded with zero so the += below works and the event can report the
            // item as new.
            if (!items.ContainsKey(item))
            {
                isNewItem = true;
                items.Add(item, 0);
            }

            items[item] += amount;

            item.OnAcquired(amount);

            // The args carry the item, its resulting total, the amount added and the new-item
            // flag; for example, holding 2 and adding 3 gives total 5 and change 3.
            var args = new InventoryEventArgs(item, items[item], amount, isNewItem);

            ItemPickedUp?.Invoke(args);
            ItemAmountChanged?.Invoke(args);
        }

        public void Spend(InventoryItemBase item, int amount)
        {
            // The item must already be a key, or this throws KeyNotFoundException.
            items[item] -= amount;

            item.OnSpent(amount);

            // The change is reported as negative; for example, spending 2 from 5 gives total 3 and
            // change -2.
            var args = new InventoryEventArgs(item, items[item], -amount, false);

            ItemSpent?.Invoke(args);
            ItemAmountChanged?.Invoke(args);
        }

        public IEnumerable<InventoryItemBase> AllItems => items.Keys;

        public int GetItemCount(InventoryItemBase item)
        {
            var hasItem = items.TryGetValue(item, out var itemCount);
            // Returns -1 for an item that was never registered, so callers can tell it apart from
            // a known item with zero.
            return hasItem ? itemCount : -1;
        }

        public bool HasItem(InventoryItemBase item)
        {
            return GetItemCount(item) > 0;
        }

        public bool WasEverCollected(InventoryItemBase item)
        {
            // True even at zero, so an item registered through RegisterKnown, or spent down to
            // nothing, counts as collected.
            return GetItemCount(item) != -1;
        }

        public void RegisterKnown(InventoryItemBase item)
        {
            if (!items.ContainsKey(item))
            {
                items[item] = 0;
            }
        }

        [Serializable]
        public class SaveData
        {
            public List<(string, int)> items;
        }
        
        public void Load(SaveData saveData, Dictionary<string, InventoryItemBase> allItems)
        {
            // Replaces all counts without events or item hooks; an id missing from allItems throws
            // KeyNotFoundException, and a repeated item makes ToDictionary throw.
            items = saveData.items.ToDictionary(kvp => allItems[kvp.Item1], kvp => kvp.Item2);
        }

        public SaveData GetSaveData()
        {
            return new SaveData()
            {
                items = items.Select(kvp => (kvp.Key.Id, kvp.Value)).ToList()
            };
        }

        public void Reset()
        {
            // Each item's cleanup hook receives its final count before the dictionary is emptied.
            foreach (var item in AllItems)
            {
                item.OnCleanup(items[item]);
            }
            
            items.Clear();
        }
    }
}
