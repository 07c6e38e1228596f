/*
 * Gives ShopPriceLabel the shop UI element and entry types.
 */
using TMPro;
using UnityEngine;

namespace LanraRen.Common.ItemSystem
{
    public class ShopPriceLabel : PriceLabelBase<ShopUIElement, ShopEntry>
    {
    }
}
