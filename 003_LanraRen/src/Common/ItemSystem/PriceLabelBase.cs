/*
 * Displays the price and currency icon of one seller UI element, and colors the amount by whether
 * the entry's wallet can afford it. Awake stores the label's starting color and finds the seller
 * UI among the parents. Show must set an element before Refresh can run.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.Common.ItemSystem
{
    public class PriceLabelBase<TEl, TEntry> : MonoBehaviour
        where TEl : ISellerUIElement<TEntry>
        where TEntry : IItemStockEntry
    {
        public Image icon;
        public TextMeshProUGUI amountLabel;
        public Color cantPurchaseColor = Color.red;

        private TEl element;
        private Color defaultColor;
        private ISellerUIBase<TEl, TEntry> owner;

        private TEntry entry => element.Entry;
        
        public void Refresh()
        {
            var price = owner.Shop.CalculatePrice(entry);

            icon.sprite = entry.Currency.icon;
            amountLabel.text = price.ToString();
            // For example, a price of 5 against a balance of 3 turns the amount red by default.
            amountLabel.color = owner.Shop.GetWalletFor(entry).CanSpend(price) ? defaultColor : cantPurchaseColor;
        }

        public void Show(TEl element)
        {
            this.element = element;
            Refresh();
        }

        private void Awake()
        {
            defaultColor = amountLabel.color;
            owner = GetComponentInParent<ISellerUIBase<TEl, TEntry>>();
        }
    }
}
