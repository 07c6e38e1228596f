/*
 * Describes one item for sale: its price rules, stock limit, unlock requirement and currency. Its
 * price and wallet are read through the IShopInstance passed to Init, so Init must run before
 * GetPrice or GetWallet, and ShopInstance.RefreshPurchaseOptions does this.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.Common.ItemSystem
{
    [Serializable]
    public class ShopEntry : IItemStockEntry
    {
        public InventoryItemBase item;
        public ShopCurrency currencyOverride;

        [FormerlySerializedAs("price")]
        public int startingPrice;

        /// <summary>
        /// Prices by purchase count; a count of n uses index n-1, and the last value repeats after
        /// that.
        /// </summary>
        public int[] priceChangeTable;

        public InventoryItemBase itemRequirements;

        /// <summary>
        /// Stock only caps purchases when limited is true.
        /// </summary>
        public bool limited = true;
        public int stock = 1;


        [NonSerialized] private IShopInstance shop;

        public string DisplayName => item.displayName;
        public string Description => item.description;
        public Sprite IconSprite => item.sprite;

        InventoryItemBase IItemStockEntry.Item => item;

        public void Init(IShopInstance shop)
        {
            this.shop = shop;
        }

        /// <summary>
        /// Example with startingPrice 5 and table [10, 20, 30]: count 0 gives 5, count 1 gives
        /// index 0 (10), count 5 gives min(4, 2) = 2, so 30.
        /// </summary>
        private int CalculatePrice(int purchasedAmount)
        {
            if (purchasedAmount == 0 || priceChangeTable == null || priceChangeTable.Length == 0)
            {
                return startingPrice;
            }

            return priceChangeTable[Mathf.Min(purchasedAmount - 1, priceChangeTable.Length - 1)];
        }

        public int GetPrice()
        {
            return CalculatePrice(shop.GetStatus(this).purchased);
        }

        public Wallet GetWallet()
        {
            return shop.GetWalletFor(this);
        }

        public ShopCurrency DefaultCurrency { get; set; }
        /// <summary>
        /// The override wins when set; otherwise DefaultCurrency, which ShopStockPack.OnEnable
        /// assigns.
        /// </summary>
        public ShopCurrency Currency => currencyOverride != null ? currencyOverride : DefaultCurrency;
        bool IItemStockEntry.IsLimited => limited;
    }
}
