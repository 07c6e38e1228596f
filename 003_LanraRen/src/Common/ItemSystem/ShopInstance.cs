/*
 * Holds the runtime state of one shop: a preset, the inventory set that receives bought items and
 * the wallet table that pays for them. RefreshPurchaseOptions must run first, because it builds
 * PurchaseOptions from enabled packs, creates a status for each entry and binds each entry to this
 * shop. IsSoldOut, GetStatus, PerformPurchase and the entry's GetPrice read statusesByEntry by key
 * and throw KeyNotFoundException for entries that have no status. Saves store statuses by pack and
 * entry position and restore them the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LanraRen.Common.ItemSystem
{
    public class ShopInstance : ISellerInstance<ShopEntry>, IShopInstance
    {
        public InventorySet InventorySet { get; }
        public IShopPreset Preset { get; private set; }
        public WalletTable WalletTable { get; internal set; }
        public ShopEntry[] PurchaseOptions { get; private set; }

        public ShopUIElement UIElementOverride => Preset.UIElOverride;

        /// <summary>
        /// Keyed by entry object, so status follows the ShopEntry instance rather than its item.
        /// </summary>
        public Dictionary<ShopEntry, ShopEntryStatus> statusesByEntry;

        public ShopInstance(InventorySet inventorySet, IShopPreset preset, WalletTable walletTable)
        {
            InventorySet = inventorySet;
            Preset = preset;
            WalletTable = walletTable;

            statusesByEntry = new Dictionary<ShopEntry, ShopEntryStatus>();
        }

        /// <summary>
        /// The price is read before the purchase count rises, so it reflects purchases before this
        /// one. The item is added and the counter moves before any money is spent. The counter
        /// grows by one for each call, whatever amount is.
        /// </summary>
        public void PerformPurchase(ShopEntry entry, int amount)
        {
            int total = entry.GetPrice() * amount;

            var wallet = WalletTable.GetWalletFor(entry.Currency);

            InventorySet.GetInventoryFor(entry.item).Add(entry.item, amount);
            statusesByEntry[entry].purchased++;

            // A zero total spends nothing; a negative one is logged and also spends nothing.
            if (total > 0)
            {
                wallet.Spend(total);
            }
            else if (total < 0)
            {
                Debug.LogError($"Shop Entry {entry.DisplayName} has negative total price");
            }
        }

        public int CalculatePrice(ShopEntry entry)
        {
            return entry.GetPrice();
        }

        public bool IsSoldOut(ShopEntry entry)
        {
            // Example: with limited true and stock 1, one purchase makes purchased 1 >= 1, so the
            // entry is sold out.
            return entry.limited && statusesByEntry[entry].purchased >= entry.stock;
        }

        public bool IsPurchaseLocked(ShopEntry entry)
        {
            // Looked up only when a requirement is set, since GetInventoryFor needs an item.
            Inventory req = null;
            if (entry.itemRequirements != null)
            {
                req = InventorySet.GetInventoryFor(entry.itemRequirements);
            }

            // Locked when the required item is missing from inventory.
            return entry.itemRequirements != null && !req.HasItem(entry.itemRequirements);
        }

        public bool IsPurchaseHidden(ShopEntry entry)
        {
            return false;
        }

        [Serializable]
        public class SaveData
        {
            public StockPackSaveData[] stockPacksData;
        }

        [Serializable]
        public class StockPackSaveData
        {
            public ShopEntryStatus[] entryStatuses;
        }


        /// <summary>
        /// Disabled packs drop out of PurchaseOptions, but statuses already recorded stay, so
        /// counts survive a pack being toggled off and on.
        /// </summary>
        public void RefreshPurchaseOptions()
        {
            var stockPacks = Preset.StockPacks.ToArray();
            PurchaseOptions = stockPacks.Where(p => p.IsEnabled).SelectMany(p => p.Entries).ToArray();

            foreach (var entry in PurchaseOptions)
            {
                if (!statusesByEntry.ContainsKey(entry))
                {
                    statusesByEntry[entry] = new ShopEntryStatus();
                }

                entry.Init(this);
            }
        }

        public ShopEntryStatus GetStatus(ShopEntry shopEntry)
        {
            return statusesByEntry[shopEntry];
        }

        public Wallet GetWalletFor(ShopEntry entry)
        {
            return WalletTable.GetWalletFor(entry.Currency);
        }


        /// <summary>
        /// Walks all preset packs, enabled or not, in preset order, with entries in pack order, so
        /// LoadSaveData can match them by index.
        /// </summary>
        public SaveData GetSaveData()
        {
            return new SaveData()
            {
                stockPacksData = Preset.StockPacks.Select(s => new StockPackSaveData()
                {
                    entryStatuses = s.Entries.Select(e =>
                    {
                        if (!statusesByEntry.ContainsKey(e)) //This entry didn't survive a build change
                        {
                            return null;
                        }

                        return statusesByEntry[e];
                    }).ToArray(),
                }).ToArray(),
            };
        }

        /// <summary>
        /// Matching is purely positional: status x of pack i goes to entry x of preset pack i.
        /// Statuses are assigned directly, replacing any already present.
        /// </summary>
        public void LoadSaveData(SaveData saveData)
        {
            var stockPacks = Preset.StockPacks.ToArray();

            for (int i = 0; i < saveData.stockPacksData.Length; i++)
            {
                var stockPack = stockPacks[i];
                var stockPackData = saveData.stockPacksData[i];

                for (int x = 0; x < stockPackData.entryStatuses.Length; x++)
                {
                    var entry = stockPack.Entries[x];
                    var entryStatus = stockPackData.entryStatuses[x];

                    if (entryStatus == null) // This entry didn't survive a build change
                        continue;

                    statusesByEntry[entry] = entryStatus;
                }
            }
        }
    }
}
