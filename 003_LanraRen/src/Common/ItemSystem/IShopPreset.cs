/*
 * Shop setup data: icon, UI element override and stock packs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanraRen.Common.ItemSystem
{
    public interface IShopPreset
    {
        Sprite Icon { get; }
        ShopUIElement UIElOverride { get; }
        IEnumerable<IShopStockPack> StockPacks { get; }
    }
}
