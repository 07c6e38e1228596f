/*
 * Base for a panel that shows one skill tree. A subclass supplies the SkillTreeInstance, and this
 * class initializes every child element against it and passes on focus and purchase events. Init
 * runs in Start unless it has already been called. Re-enabling the panel refreshes the elements,
 * so changes made while it was hidden show up.
 */
using UnityEngine;
using System;

namespace LanraRen.Common.ItemSystem
{
    public abstract class SkillTreeUIBase : MonoBehaviour, ISellerUIBase<SkillTreeUIElement, SkillTreeEntryNode>
    {
        public event Action<SkillTreeUIElement> FocusedItemChanged;
        public event Action<SkillTreeUIElement> MadePurchase;
        
        public SkillTreeInstance Shop { get; private set; }
        public SkillTreeUIElement FocusedItem { get; private set; }

        private SkillTreeUIElement[] uiEls;
        
        public bool isReadOnly;

        protected abstract SkillTreeInstance GetShopInstance();

        private void OnEnable()
        {
            if (uiEls != null)
            {
                RefreshEls();
            }
        }
        
        private void Start()
        {
            if (Shop == null)
            {
                Init();
            }
        }
        
        public void Init()
        {
            Shop = GetShopInstance();
            
            // Inactive children are skipped, because GetComponentsInChildren leaves them out by
            // default.
            uiEls = GetComponentsInChildren<SkillTreeUIElement>();
            foreach (var el in uiEls)
            {
                el.InitializeWithDefaultTarget(this);
            }
        }
        
        public void OnFocused(SkillTreeUIElement element)
        {
            FocusedItem = element;
            FocusedItemChanged?.Invoke(element);
        }

        public void OnPurchase(SkillTreeUIElement element)
        {
            // Every element refreshes, because one purchase can unlock entries that list it as a
            // prerequisite.
            RefreshEls();
            MadePurchase?.Invoke(element);
        }
        
        private void RefreshEls()
        {
            foreach (var el in uiEls)
            {
                el.Refresh();
            }
        }

        /// <summary>
        /// By default this approves one unit at once; subclasses can override it to decide
        /// differently or to invoke the callback later.
        /// </summary>
        protected virtual void TryPurchase(SkillTreeEntryNode entry, PurchaseCallback callback)
        {
            callback.Invoke(true, 1);
        }

        void ISellerUIBase<SkillTreeUIElement, SkillTreeEntryNode>.TryPurchase(SkillTreeEntryNode entry, PurchaseCallback callback)
        {
            TryPurchase(entry, callback);
        }

        ISellerInstance<SkillTreeEntryNode> ISellerUIBase<SkillTreeUIElement, SkillTreeEntryNode>.Shop => Shop;
        
        bool ISellerUIBase<SkillTreeUIElement, SkillTreeEntryNode>.isReadonly => isReadOnly;
    }
}
