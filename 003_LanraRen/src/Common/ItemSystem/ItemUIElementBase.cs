/*
 * Base class for one clickable entry in a shop-like UI. It binds to an entry and its owning seller
 * UI, mirrors the entry's locked, hidden and sold-out states onto optional labels, and starts a
 * purchase when clicked. Initialize must run before anything else, because Refresh, the wallet
 * subscription and every shop query go through the owner and entry it stores. A click only asks
 * the owner; the owner's success callback is what makes the shop perform the purchase and notifies
 * the owner. Subclasses hook in through OnPurchased, OnSelectionRefresh and OnRefreshVisuals.
 */
using LanraRen.Common.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LanraRen.Common.ItemSystem
{
    /// <summary>
    /// TEl is the concrete subclass itself, which lets "this as TEl" hand the real element type to
    /// the owner and the price label.
    /// </summary>
    public abstract class ItemUIElementBase<TEl, TEntry, TUI> : MonoBehaviour, ISelectHandler, IDeselectHandler, ISellerUIElement<TEntry>
        where TEl : ItemUIElementBase<TEl, TEntry, TUI>
        where TEntry : IItemStockEntry
        where TUI : ISellerUIBase<TEl, TEntry>
    {

        public LocalizedDisplayableItem LocalizedItem { get; private set; }
        public Image icon;
        public GameObject[] soldOutExtras = new GameObject[0];
        
        public TextMeshProUGUI nameLabel;
        public Button button;
        public PriceLabelBase<TEl, TEntry> priceLabel;
        public GameObject soldOutLabel;
        public GameObject lockedLabel;
        public GameObject hiddenLabel;
        public TEntry defaultTarget;

        public UnityEvent purchaseAttemptStartedEvent;
        public UnityEvent purchasedEvent;
        public UnityEvent purchaseFailedEvent;
        protected TUI owner;

        protected bool Selected { get; private set; }
        /// <summary>
        /// available means neither locked nor sold out, while purchaseable only means the wallet
        /// covers the price; both are recomputed in Refresh, and both must hold for a click to buy.
        /// </summary>
        protected bool available;
        protected bool purchaseable;

        LocalizedDisplayableItem ISellerUIElement<TEntry>.DisplayableItem => LocalizedItem;

        public TEntry Entry { get; private set; }

        private Wallet wallet;

        private void Awake()
        {
            button.onClick.AddListener(OnClicked);
        }

        public void OnDeselect(BaseEventData eventData)
        {
            Selected = false;
            OnSelectionRefresh();
        }

        public void OnSelect(BaseEventData eventData)
        {
            Selected = true;
            // The owner is told about the focus before the subclass refresh runs, and Selected is
            // already true at that point.
            owner.OnFocused(this as TEl);
            OnSelectionRefresh();
        }

        public void InitializeWithDefaultTarget(TUI owner)
        {
            Initialize(owner, defaultTarget);
        }
        
        public void Initialize(TUI owner, TEntry entry)
        {
            this.owner = owner;

            Entry = entry;
            LocalizedItem = LocalizedDisplayableItem.GenerateFromDefaultTable(Entry.Item);

            wallet = GetWallet();
            // The element redraws whenever its currency's balance changes, which keeps
            // affordability current; OnDestroy removes this handler.
            wallet.BalanceChanged += Refresh;

            Refresh();
        }

        public virtual void Refresh()
        {
            var locked = IsItemLocked();
            var hidden = IsItemHidden();
            var soldOut = IsItemSoldOut();
            available = !locked && !soldOut;
            purchaseable = wallet.CanSpend(owner.Shop.CalculatePrice(Entry));
            RefreshVisuals(locked, hidden, soldOut);
        }

        private void OnDestroy()
        {
            if (wallet != null)
            {
                wallet.BalanceChanged -= Refresh;
            }
        }
        
        private Wallet GetWallet()
        {
            return owner.Shop.GetWalletFor(Entry);
        }

        protected bool IsItemSoldOut()
        {
            return owner.Shop.IsSoldOut(Entry);
        }

        protected bool IsItemLocked()
        {
            return owner.Shop.IsPurchaseLocked(Entry);
        }

        protected bool IsItemHidden()
        {
            return owner.Shop.IsPurchaseHidden(Entry);
        }
        
        private void OnClicked()
        {
            // A read-only owner, a locked or sold-out entry, or missing funds all lead to the
            // failure event.
            if (available && purchaseable && !owner.isReadonly)
            {
                purchaseAttemptStartedEvent.Invoke();
                // The shop is not touched here; the owner decides through the callback, which it
                // may invoke later.
                owner.TryPurchase(Entry, OnPurchased);
            }
            else
            {
                purchaseFailedEvent.Invoke();
            }
        }

        private void OnPurchased(bool success, int amount)
        {
            // A failed callback does nothing, and purchaseFailedEvent is not raised for it.
            if (success)
            {
                // The shop change runs first, so the owner's refresh and the subclass hook both
                // see the state after the purchase, such as sold out and the new remaining count.
                owner.Shop.PerformPurchase(Entry, amount);
                owner.OnPurchase(this as TEl);
                purchasedEvent.Invoke();
                OnPurchased(amount);
            }
        }

        protected virtual void OnPurchased(int amount)
        {
            // override for special behaviour
        }

        protected virtual void OnSelectionRefresh()
        {
            // override for special behaviour
        }
        
        private void RefreshVisuals(bool locked, bool hidden, bool soldOut)
        {
            if (soldOutLabel != null)
            {
                soldOutLabel.SetActive(soldOut);
            }

            foreach (var toggleWhenSoldOut in soldOutExtras)
            {
                toggleWhenSoldOut.SetActive(soldOut);
            }
            
            if (hiddenLabel != null)
            {
                // The hidden label gives way to the sold-out label.
                hiddenLabel.SetActive(hidden && !soldOut);
            }
            
            if (lockedLabel != null)
            {
                // Shown only for a locked entry that is not sold out, and only when the entry is
                // not hidden or there is no hidden label; for example, an entry that is locked and
                // hidden, with a hidden label assigned, shows just the hidden label.
                lockedLabel.SetActive(locked && !soldOut && (!hidden || hiddenLabel == null));
            }

            if (icon != null)
            {
                icon.sprite = Entry.IconSprite;
            }

            if (nameLabel != null)
            {
                nameLabel.text = LocalizedItem.Name;
                // The name stays hidden while the entry is locked, unless it is already sold out.
                nameLabel.gameObject.SetActive(!locked || soldOut);
            }

            if (priceLabel != null)
            {
                priceLabel.gameObject.SetActive(available && !soldOut);
                // Show runs even when the label was just turned off, so its text and color stay
                // current.
                priceLabel.Show(this as TEl);
            }

            OnRefreshVisuals(locked, hidden, soldOut);
        }

        protected virtual void OnRefreshVisuals(bool locked, bool hidden, bool soldOut)
        {
            // subclasses can override this
        }
    }
}
