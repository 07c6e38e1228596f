/*
 * Runtime state of one skill tree: which entries are bought, how many remain, and the flag that
 * marks the tree complete. The constructor creates a status for every entry node and points each
 * node back at this instance. PerformPurchase adds the item to its inventory, charges the wallet,
 * and updates the remaining count and the flag. Lock and hidden checks read the purchase status of
 * prerequisites and the player's inventory. The save form is a status array in node order, which
 * LoadSaveData maps back by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraRen.Common.Debugging;
using LanraRen.Common.UI;
using UnityEngine;

using Object = UnityEngine.Object;

namespace LanraRen.Common.ItemSystem
{
    public class SkillTreeEntryStatus
    {
        public bool purchased;
    }
    
    public class SkillTreeInstance : ISellerInstance<SkillTreeEntryNode>
    {
        /// <summary>
        /// One status object per entry node; because SkillTreeEntryStatus is a class, save data
        /// taken from here shares these objects by reference.
        /// </summary>
        Dictionary<SkillTreeEntryNode, SkillTreeEntryStatus> statusesByEntry;
        int totalEntries;
        int remainingEntries;
        
        public InventorySet InventorySet { get; }
        public SkillTreeAsset Asset { get; private set; }
        public WalletTable WalletTable { get; internal set; }

        public bool Cleared => remainingEntries == 0;

        public SkillTreeInstance(InventorySet inventorySet, SkillTreeAsset asset, WalletTable walletTable)
        {
            this.InventorySet = inventorySet;
            Asset = asset;
            WalletTable = walletTable;

            statusesByEntry = new Dictionary<SkillTreeEntryNode, SkillTreeEntryStatus>();
            foreach (var node in GetAllSkills())
            {
                statusesByEntry.Add(node, new SkillTreeEntryStatus());
                node.Init(this);
            }

            totalEntries = statusesByEntry.Count;
            remainingEntries = totalEntries;
            RefreshCompletionFlag();
        }

        private IEnumerable<SkillTreeEntryNode> GetAllSkills()
        {
            return Asset.nodes.OfType<SkillTreeEntryNode>();
        }

        public void PerformPurchase(SkillTreeEntryNode entry, int amount)
        {
             // Only one unit can be purchased at a time
            var price = entry.price;
            var wallet = WalletTable.GetWalletFor(entry.Currency);
            var inventory = InventorySet.GetInventoryFor(entry.item);
            // Adds a single item and charges entry.price once; for example, a price of 3 takes 3
            // from that currency's wallet.
            inventory.Add(entry.item, 1);
            statusesByEntry[entry].purchased = true;
            // Inventory events have already fired at this point, so their listeners still see the
            // old balance.
            wallet.Spend(price);
            remainingEntries--;
            RefreshCompletionFlag();
        }

        void RefreshCompletionFlag()
        {
            if (Asset.CompletionFlag != null)
            {
                // The <= 0 test sets the flag true once nothing remains, for example after the
                // last of 4 entries is bought.
                Asset.CompletionFlag.ForceValueTo(remainingEntries <= 0);
            }
        }

        public bool CheckUnlocked()
        {
            return Asset.CheckUnlocked();
        }

        public bool CanBePurchased(SkillTreeEntryNode entry)
        {
            return !IsPurchaseLocked(entry) && !IsSoldOut(entry);
        }

        public int CalculatePrice(SkillTreeEntryNode entry)
        {
            return entry.price;
        }

        public Wallet GetWalletFor(SkillTreeEntryNode entry)
        {
            return WalletTable[entry.Currency];
        }

        public bool IsSoldOut(SkillTreeEntryNode entry)
        {
            return statusesByEntry[entry].purchased;
        }

        public bool IsPurchaseLocked(SkillTreeEntryNode entry)
        {
            // A hidden entry always counts as locked.
            if (IsPurchaseHidden(entry))
            {
                return true;
            }

            // Any unbought prerequisite locks the entry; for example, with prerequisites A and C
            // and only A bought, it stays locked. An entry with no prerequisites is unlocked
            // unless it is hidden.
            foreach (var prereq in entry.GetPrerequisites())
            {
                if (!IsSoldOut(prereq))
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsPurchaseHidden(SkillTreeEntryNode entry)
        {
            var required = entry.requiredItem;
            // Hidden when a required item is set and its inventory holds none of it; a count of
            // zero and an item never collected both hide the entry.
            if (required != null && !InventorySet.GetInventoryFor(required).HasItem(required))
            {
                return true;
            }

            return false;
        }

        public SaveData GetSaveData()
        {
            // The array follows GetAllSkills order, which LoadSaveData relies on to match statuses
            // back to nodes.
            return new SaveData()
            {
                entryStatuses = GetAllSkills().Select(e => statusesByEntry[e]).ToArray().ToArray()
            };
        }

        public void LoadSaveData(SaveData saveData)
        {
            var nodes = GetAllSkills().ToArray();
            // Matching is by position only: a saved array longer than the node list throws
            // IndexOutOfRangeException, and a shorter one leaves the remaining nodes as they were.
            for (var i = 0; i < saveData.entryStatuses.Length; i++)
            {
                var node = nodes[i];
                statusesByEntry[node] = saveData.entryStatuses[i];
            }

            // Recomputed from the loaded statuses, so Cleared and the completion flag match the
            // save.
            remainingEntries = statusesByEntry.Count(e => !e.Value.purchased);
            
            RefreshCompletionFlag();
        }
        
        [Serializable]
        public class SaveData
        {
            public SkillTreeEntryStatus[] entryStatuses;
        }
    }
}
