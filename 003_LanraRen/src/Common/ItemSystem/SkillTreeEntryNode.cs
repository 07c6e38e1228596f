/*
 * One purchasable skill in a skill tree graph, exposing its item, price and currency to the shop
 * UI. Its prerequisites are the entry nodes wired into its input port. Price and wallet queries go
 * to the SkillTreeInstance passed in through Init.
 */
using LanraRen.Common.Ids;
using LanraRen.Common.Xnode;
using System;
using System.Collections.Generic;
using UnityEngine;
using XNode;

namespace LanraRen.Common.ItemSystem
{
    public class SkillTreeEntryNode : Node, IItemStockEntry
    {
        // Shop behaviour stuff
        public InventoryItemBase item;
        public int price = 1;
        public ShopCurrency currencyOverride;
        public InventoryItemBase requiredItem;
        [Input] public Dependency prerequisites;
        [Output] public Dependency unlocks;
        
		/// <summary>
		/// Set only at runtime by Init and not saved with the asset, so GetPrice and GetWallet fail
		/// until an instance has registered this node; if several instances are built from the same
		/// graph, the last one wins.
		/// </summary>
		[NonSerialized]
        SkillTreeInstance skillTree;

        // UI/Helpers
        public string DisplayName => item.displayName;
        public string Description => item.description;
        public Sprite IconSprite => item.sprite;
        InventoryItemBase IItemStockEntry.Item => item;
        /// <summary>
        /// Without an override, the currency comes from the tree's base node, and the cast here
        /// assumes the node sits in a SkillTreeAsset.
        /// </summary>
        public ShopCurrency Currency => currencyOverride != null ? currencyOverride : ((SkillTreeAsset) graph).BaseNode.defaultCurrency;

        // Limited until there's an actual requirement for an unlimited shop
        public bool IsLimited => true;
        
        private void OnValidate()
		{
            if (item != null)
            {
                // Renames the node in the editor so it shows the item's display name.
                name = "Skill Tree Node - " + DisplayName;
            }
        }

        public void Init(SkillTreeInstance skillTreeInstance)
        {
            skillTree = skillTreeInstance;
        }

        public IEnumerable<SkillTreeEntryNode> GetPrerequisites()
        {
            return this.GetInputNodesEnumerable<SkillTreeEntryNode>(nameof(prerequisites));
        }

        public int GetPrice()
        {
            return skillTree.CalculatePrice(this);
        }

        public Wallet GetWallet()
        {
            return skillTree.GetWalletFor(this);
        }
        
        [Serializable]
        public class Dependency
        {
        }
    }
}
