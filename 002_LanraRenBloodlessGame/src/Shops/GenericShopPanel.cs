/*
 * Shop panel that can target a shop by ShopAsset, by string id or by a ready IShopInstance, and
 * resolves the instance each time the base class asks. The asset and id modes query
 * BloodlessEconomy on every call, so they follow the current economy. Purchases go either straight
 * to the base behaviour or through a PurchaseConfirmPopup that picks the quantity first.
 */
using System;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.UI;
using UnityEngine;

namespace LanraRen.BloodlessGame.Shops
{
    public class GenericShopPanel : ShopUIBase
    {
        public bool purchasePopupEnabled = true;
        
        [SerializeField] private Mode mode;
        
        [SerializeField] private ShopAsset shopAsset;
        private IShopInstance shopInstance;
        [SerializeField] private string id;
        
        private enum Mode
        {
            Asset,
            ID,
            Instance
        }

        /// <summary>
        /// With the popup enabled, the callback is handed to the popup, which fires it on confirm
        /// or cancel.
        /// </summary>
        protected override void TryPurchase(ShopEntry entry, PurchaseCallback callback)
        {
            if (!purchasePopupEnabled)
            {
                base.TryPurchase(entry, callback);
                return;
            }
            
            Popup.Spawn<PurchaseConfirmPopup>().Setup(entry, callback);
        }

        public void SetShop(string id)
        {
            mode = Mode.ID;
            this.id = id;
        }
        
        public void SetShop(ShopAsset asset)
        {
            mode = Mode.Asset;
            shopAsset = asset;
        }
        
        public void SetShop(IShopInstance instance)
        {
            mode = Mode.Instance;
            shopInstance = instance;
        }
        
        /// <summary>
        /// Each SetShop overload changes mode, so whichever was called last decides the source.
        /// </summary>
        protected override IShopInstance GetShopInstance()
        {
            switch(mode)
            {
                case Mode.Asset:
                    return BloodlessEconomy.Instance.GetShop(shopAsset);
                case Mode.ID:
                    return BloodlessEconomy.Instance.GetShop(id);
                case Mode.Instance:
                    return shopInstance;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
