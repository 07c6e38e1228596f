/*
 * Shows the name, first description line and price of whichever element the parent seller UI
 * reports as focused. When that element's entry is hidden, it shows fixed placeholder text
 * instead. The owner is found among the parents in Awake, or passed in through Initialize when the
 * panel sits elsewhere; either way the panel then follows the owner's FocusedItemChanged event.
 */
using TMPro;
using UnityEngine;

namespace LanraRen.Common.ItemSystem
{
    public class ItemDescriptionPanelBase<TEl, TEntry> : MonoBehaviour 
        where TEl : ISellerUIElement<TEntry>
        where TEntry : IItemStockEntry
    {
        public TextMeshProUGUI title;
        public TextMeshProUGUI description;
        public PriceLabelBase<TEl, TEntry> priceLabel;

        public string defaultTitle = "Locked";
        [TextArea]
        public string defaultDescription = "An item is required for unlocking this";

        private ISellerUIBase<TEl, TEntry> owner;

        private void Awake()
        {
            var parentOwner = GetComponentInParent<ISellerUIBase<TEl, TEntry>>();
            if (parentOwner != null) Initialize(parentOwner);
        }
        
        public void Initialize(ISellerUIBase<TEl, TEntry> owner)
        {
            // Each call adds one more handler, so Awake and an outside caller should not both bind
            // the same owner.
            this.owner = owner;
            owner.FocusedItemChanged += OnFocusChanged;
        }

        private void OnFocusChanged(TEl element)
        {
            Show(element);
        }
        
        private void Show(TEl element)
        {
            var entry = element.Entry;
            // A hidden entry shows the default title and description and hides the price label, so
            // the item is not revealed.
            if (!owner.Shop.IsPurchaseHidden(entry))
            {
                title.text = element.DisplayableItem.Name;
                description.text = element.DisplayableItem.Description[0];

                if (priceLabel != null)
                {
                    priceLabel.gameObject.SetActive(true);
                    priceLabel.Show(element);
                }
            }
            else
            {
                ShowDefaults();
            }
        }

        private void ShowDefaults()
        {
            title.text = defaultTitle;
            description.text = defaultDescription;
            if (priceLabel != null)
            {
                priceLabel.gameObject.SetActive(false);
            }
        }
    }
}
