/*
 * Builds and drives the item list of one shop screen. On Start it gets the shop from the subclass,
 * chooses the element prefab (the preset's override or the serialized default), refreshes the
 * shop's purchase options, empties the parent transform and spawns one element per option.
 * Elements report focus and purchases back through OnFocused and OnPurchase, which raise the
 * matching events; purchases also refresh every element. Subclasses supply GetShopInstance and may
 * override TryPurchase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.Common.ItemSystem
{
    public abstract class ShopUIBase : MonoBehaviour, ISellerUIBase<ShopUIElement, ShopEntry>
    {
        public Transform uiElsParent;
        [FormerlySerializedAs("uiElementPrefab")] [SerializeField] private ShopUIElement _defaultUIElementPrefab;

        /// <summary>
        /// Chosen in Start; SpawnElFor reads it, so it is only valid after Start.
        /// </summary>
        private ShopUIElement uiElementPrefab { get; set; }

        public IShopInstance Shop { get; private set; }
        ISellerInstance<ShopEntry> ISellerUIBase<ShopUIElement, ShopEntry>.Shop => Shop;

        public ShopUIElement FocusedItem { get; private set; }
        bool ISellerUIBase<ShopUIElement, ShopEntry>.isReadonly => false;


        public event Action<ShopUIElement> FocusedItemChanged;
        public event Action<ShopUIElement> MadePurchase;

        private List<ShopUIElement> uiEls;

        /// <summary>
        /// On first enable OnEnable runs before Start, when uiEls is still null, so refreshing
        /// waits for later re-enables.
        /// </summary>
        private void OnEnable()
        {
            if (uiEls != null)
            {
                RefreshEls();
            }
        }

        private void Start()
        {
            Shop = GetShopInstance();

            // A shop-specific element prefab replaces the default when the preset provides one.
            uiElementPrefab = Shop.UIElementOverride != null ? Shop.UIElementOverride : _defaultUIElementPrefab;

            Shop.RefreshPurchaseOptions();

            uiEls = new List<ShopUIElement>();

            ClearUIEls();

            foreach (var item in Shop.PurchaseOptions)
            {
                SpawnElFor(item);
            }
        }

        protected abstract IShopInstance GetShopInstance();

        /// <summary>
        /// Removes every child under uiElsParent, including ones placed in the scene, not only
        /// spawned elements.
        /// </summary>
        private void ClearUIEls()
        {
            uiEls.Clear();

            foreach (Transform trans in uiElsParent)
            {
                Destroy(trans.gameObject);
            }
        }

        public void OnFocused(ShopUIElement element)
        {
            FocusedItem = element;
            FocusedItemChanged?.Invoke(element);
        }

        /// <summary>
        /// All elements refresh, not just the bought one, so the other entries also show current
        /// prices and stock.
        /// </summary>
        public void OnPurchase(ShopUIElement element)
        {
            RefreshEls();
            MadePurchase?.Invoke(element);
        }

        /// <summary>
        /// The default approves at once, calling back with true and 1.
        /// </summary>
        protected virtual void TryPurchase(ShopEntry entry, PurchaseCallback callback)
        {
            callback(true, 1);
        }

        private void SpawnElFor(ShopEntry item)
        {
            var el = Instantiate(uiElementPrefab, uiElsParent);
            el.Initialize(this, item);
            uiEls.Add(el);
        }

        private void RefreshEls()
        {
            foreach (var el in uiEls)
            {
                el.Refresh();
            }
        }

        /// <summary>
        /// The interface call forwards to the virtual method so subclasses can change purchase
        /// handling.
        /// </summary>
        void ISellerUIBase<ShopUIElement, ShopEntry>.TryPurchase(ShopEntry entry,
            PurchaseCallback callback)
        {
            TryPurchase(entry, callback);
        }
    }
}
