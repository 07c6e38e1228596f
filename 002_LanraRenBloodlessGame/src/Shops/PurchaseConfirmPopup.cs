/*
 * Quantity picker and confirmation dialog shown before a purchase. Setup stores the entry and
 * callback, subscribes to the two input actions and draws the panel; vertical input then moves
 * Amount within wallet and size limits, and the confirm action reports success. The callback fires
 * at most once, with true on confirm or false when the popup is destroyed unconfirmed.
 */
using LanraRen.Common.ItemSystem;
using LanraRen.Common.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame.Shops
{
    public class PurchaseConfirmPopup : Popup
    {
        public IItemStockEntry Entry { get; private set; }

        public RectTransform amountPanel;
        public Image itemIcon;
        public TextMeshProUGUI itemLabel;
        public TextMeshProUGUI amountLabel;
        public TextMeshProUGUI priceLabel;
        public Image currencyIcon;

        public InputActionReference changeAmountInput;
        public InputActionReference confirmInput;

        [FormerlySerializedAs("onSuccess")] public UnityEvent onConfirm;
        [FormerlySerializedAs("onFailure")] public UnityEvent onCancel;
        public UnityEvent onAmountChange;
        public UnityEvent onAmountChangeFail;

        private PurchaseCallback callback;
        private Wallet wallet;
        private LocalizedDisplayableItem localizedItem;

        /// <summary>
        /// Amount + 1 must stay below this, so the picker tops out at 99.
        /// </summary>
        private const int MaxAmount = 100;

        public bool fixedAmount { get; private set; }

        public int Amount
        {
            get; private set;
        }

        /// <summary>
        /// Total for the chosen quantity, e.g. unit price 15 with Amount 3 gives 45.
        /// </summary>
        public int CurrentPrice => Entry.GetPrice() * Amount;

        /// <summary>
        /// True once the callback has been consumed, or when none was given.
        /// </summary>
        private bool firedCallback => callback == null;

        public void Setup(IItemStockEntry entry, PurchaseCallback callback)
        {
            this.Entry = entry;
            this.localizedItem = LocalizedDisplayableItem.GenerateFromDefaultTable(entry.Item);
            this.callback = callback;
            this.wallet = entry.GetWallet();
            Amount = 1;

            // Limited entries keep Amount at 1: the amount panel is hidden and both TryIncrease
            // and TryDecrease return early.
            fixedAmount = entry.IsLimited;
            amountPanel.gameObject.SetActive(!fixedAmount);
            
            changeAmountInput.action.performed += OnUpInput;
            confirmInput.action.performed += OnConfirmInput;

            Refresh();
        }

        /// <summary>
        /// Closing without confirming counts as a cancel, so a pending callback receives false; the
        /// input handlers added in Setup are removed here.
        /// </summary>
        void OnDestroy()
        {
            if(!firedCallback)
                Cancel();
            
            changeAmountInput.action.performed -= OnUpInput;
            confirmInput.action.performed -= OnConfirmInput;
        }

        /// <summary>
        /// Only clearly vertical input counts: (0.3, 0.9) increases, (0.2, -0.8) decreases, while
        /// (0.5, 0.5) or a zero vector is ignored.
        /// </summary>
        private void OnUpInput(InputAction.CallbackContext obj)
        {
            var input = obj.ReadValue<Vector2>();

            if (Mathf.Abs(input.x) >= Mathf.Abs(input.y))
                return;
            
            if (input.y > 0)
            {
                TryIncrease();
            }
            else 
            {
                TryDecrease();
            }
        }

        private void OnDownInput(InputAction.CallbackContext obj)
        {
            TryDecrease();
        }

        private void OnConfirmInput(InputAction.CallbackContext obj)
        {
            Confirm();
        }

        private void Cancel()
        {
            onCancel.Invoke();
            FireCallback(false);
        }

        /// <summary>
        /// The callback fires before Close, so OnDestroy later finds it cleared and no cancel
        /// follows.
        /// </summary>
        private void Confirm()
        {
            onConfirm.Invoke();
            FireCallback(true);
            Close();
        }

        /// <summary>
        /// The field is cleared before invoking, so a re-entrant Cancel or Confirm cannot deliver a
        /// second result.
        /// </summary>
        private void FireCallback(bool success)
        {
            var callback = this.callback;
            this.callback = null;
            callback?.Invoke(success, Amount);
        }

        private void Refresh()
        {
            amountLabel.text = Amount.ToString();
            priceLabel.text = CurrentPrice.ToString();
            currencyIcon.sprite = Entry.Currency.icon;
            itemIcon.sprite = Entry.IconSprite;
            itemLabel.text = localizedItem.Name;
        }

        void TryIncrease()
        {
            if (fixedAmount)
                return;
                
            // Checks the wallet against the whole next total, e.g. price 20, balance 50, Amount 2
            // needs 60 and fails, invoking onAmountChangeFail.
            if (wallet.CanSpend(Entry.GetPrice() * (Amount + 1)) && Amount + 1 < MaxAmount)
            {
                Amount++;
                Refresh();
                onAmountChange.Invoke();
            }
            else
            {
                onAmountChangeFail.Invoke();
            }
        }

        void TryDecrease()
        {
            if (fixedAmount)
                return;

            if (Amount > 1)
            {
                Amount--;
                Refresh();
                onAmountChange.Invoke();
            }
            else
            {
                onAmountChangeFail.Invoke();
            }
        }
    }
}
