/*
 * Shop entry element that recolors its name and toggles purchase-blocked effects on every refresh,
 * and that also refreshes whenever its selection changes.
 */
using LanraRen.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.Common.ItemSystem
{
    public class ShopUIElement : ItemUIElementBase<ShopUIElement, ShopEntry, ShopUIBase>, ISellerUIElement<ShopEntry>
    {
        public SelectionEffect[] purchaseBlockedEffects;
        public Color selectedColor = Color.white;
        public Color regularColor = Color.white;
        public Color unavailableColor = Color.gray;
        public bool useDynamicTextColor = false;
        public Color noFundsColor = Color.white;

        protected override void OnRefreshVisuals(bool locked, bool hidden, bool soldOut)
        {
            base.OnRefreshVisuals(locked, hidden, soldOut);

            foreach (var eff in purchaseBlockedEffects)
            {
                // These effects turn on whenever the wallet can't cover the price, whatever the
                // lock state.
                eff.SetSelected(!purchaseable);
            }
            
            nameLabel.color = CalculateLabelColor();
        }

        protected override void OnSelectionRefresh()
        {
            // A full refresh lets the name color pick up the new Selected value.
            Refresh();
        }

        private Color CalculateLabelColor()
        {
            // The order of precedence is selected, then sold out, then unaffordable, then regular;
            // for example, a selected item that is sold out still gets selectedColor.
            if (Selected)
            {
                return selectedColor;
            }

            if (IsItemSoldOut())
            {
                return unavailableColor;
            }
            
            if (!purchaseable)
            {
                return noFundsColor;
            }
            
            return regularColor;
        }
    }
}
