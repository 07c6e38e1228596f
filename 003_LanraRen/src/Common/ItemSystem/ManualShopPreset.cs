/*
 * Describes shops built in code rather than from assets. ManualShopPreset stores an icon, an
 * optional UI element prefab and its stock packs as given, and ManualShopStockPack wraps a fixed
 * entry array whose pack always counts as enabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanraRen.Common.ItemSystem
{
    public class ManualShopPreset : IShopPreset
    {
        public ManualShopPreset(Sprite icon, ShopUIElement uiElOverride, IShopStockPack[] stockPacks)
        {
            Icon = icon;
            UIElOverride = uiElOverride;
            // The array is stored as is and exposed through StockPacks.
            StockPacks = stockPacks;
        }

        public Sprite Icon { get; }

        public ShopUIElement UIElOverride { get; }

        public IEnumerable<IShopStockPack> StockPacks { get; }
    }

    public class ManualShopStockPack : IShopStockPack
    {
        public ManualShopStockPack(ShopEntry[] entries)
        {
            Entries = entries;
        }

        public ShopEntry[] Entries { get; }

        /// <summary>
        /// Unlike ShopStockPack, this pack has no condition, so RefreshPurchaseOptions always
        /// includes its entries.
        /// </summary>
        public bool IsEnabled => true;
    }
}
