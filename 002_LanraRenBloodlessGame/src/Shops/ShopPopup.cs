/*
 * Popup wrapper that forwards a shop asset or instance to its GenericShopPanel, which switches its
 * lookup mode to match.
 */
using LanraRen.Common.ItemSystem;
using LanraRen.Common.UI;
using UnityEngine;

namespace LanraRen.BloodlessGame.Shops
{
    public class ShopPopup : Popup
    {
        public GenericShopPanel panel;
        
        public void Setup(ShopAsset shopAsset)
        {
            panel.SetShop(shopAsset);
        }
        
        public void Setup(ShopInstance instance)
        {
            panel.SetShop(instance);
        }
    }
}
