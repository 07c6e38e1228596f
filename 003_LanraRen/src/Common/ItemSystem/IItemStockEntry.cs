/*
 * Describes a stocked item: item, currency, icon, limited flag, price and wallet lookup.
 */
using UnityEngine;

namespace LanraRen.Common.ItemSystem
{
    public interface IItemStockEntry
    {
        InventoryItemBase Item { get; }
        ShopCurrency Currency { get; }
        Sprite IconSprite { get; }
        bool IsLimited { get; }

        int GetPrice();
        Wallet GetWallet();
    }
}
