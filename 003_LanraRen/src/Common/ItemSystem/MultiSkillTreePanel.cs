/*
 * Groups several skill tree UIs behind one seller-UI interface, optionally as tabs, so shared
 * panels can follow whichever tree is visible. Each child's focus and purchase events are passed
 * on only when that child is active and enabled. Shop and FocusedItem are read from the first
 * active child. In Awake the read-only flag is copied to every child, and with tabs on, each child
 * is initialized early so its shop can decide whether its tab starts disabled.
 */
using LanraRen.Common.UI;
using System;
using System.Linq;
using UnityEngine;


namespace LanraRen.Common.ItemSystem
{
    public class MultiSkillTreePanel : MonoBehaviour, ISellerUIBase<SkillTreeUIElement, SkillTreeEntryNode>
    {
        public SkillTreeUIBase[] uis;
        public bool useTabs = true;

        private TabPanel tabPanel;

        /// <summary>
        /// This is null when no child is active, in which case FocusedItem and Shop throw
        /// NullReferenceException.
        /// </summary>
        public SkillTreeUIBase ActiveUI => uis.Where(ui => ui.isActiveAndEnabled).FirstOrDefault();
        public SkillTreeUIElement FocusedItem => ActiveUI.FocusedItem;
        public ISellerInstance<SkillTreeEntryNode> Shop => ActiveUI.Shop;
        public bool isReadOnly;
        bool ISellerUIBase<SkillTreeUIElement, SkillTreeEntryNode>.isReadonly => isReadOnly;

        public event Action<SkillTreeUIElement> FocusedItemChanged;
        public event Action<SkillTreeUIElement> MadePurchase;

        private void Awake()
        {
            foreach (var ui in uis)
            {
                ui.FocusedItemChanged +=
                    (SkillTreeUIElement e) => OnFocused(ui, e);
                ui.MadePurchase +=
                    (SkillTreeUIElement e) => OnPurchase(ui, e);

                // Copied once here; changing isReadOnly later does not reach the children.
                ui.isReadOnly = isReadOnly;
            }

            if (useTabs)
            {
                // With useTabs on, a TabPanel must be present on this same GameObject.
                tabPanel = GetComponent<TabPanel>();
                var tabs = uis.Select(ui => BuildTab(ui)).ToArray();
                tabPanel.Setup(tabs);
            }
        }

        
        private TabPanel.Tab BuildTab(SkillTreeUIBase ui)
        {
            // Init creates the shop now, before Start, because the tab needs CheckUnlocked and the
            // icon; the child's own Start then skips Init because Shop is already set.
            ui.Init();
            return new TabPanel.Tab()
            {
                content = ui.GetComponent<RectTransform>(),
                disable = !ui.Shop.CheckUnlocked(),
                title = null,
                icon = ui.Shop.Asset.Icon
            };
        }
        
        private void OnFocused(SkillTreeUIBase ui, SkillTreeUIElement e)
        {
            if (ui.isActiveAndEnabled)
            {
                OnFocused(e);
            }
        }
        
        private void OnPurchase(SkillTreeUIBase ui, SkillTreeUIElement e)
        {
            if (ui.isActiveAndEnabled)
            {
                OnPurchase(e);
            }
        }

        public void OnFocused(SkillTreeUIElement element)
        {
            FocusedItemChanged?.Invoke(element);
        }

        public void OnPurchase(SkillTreeUIElement element)
        {
            MadePurchase?.Invoke(element);
        }

        void ISellerUIBase<SkillTreeUIElement, SkillTreeEntryNode>.TryPurchase(SkillTreeEntryNode entry, PurchaseCallback callback)
        {
            // Always approves exactly one unit, immediately.
            callback.Invoke(true, 1);
        }
    }
}
