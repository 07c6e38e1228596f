/*
 * Displays one wardrobe tea slot as an icon, amount over capacity, objects shown only when the
 * slot holds something, and selection effects. Initialize draws the slot, then subscribes to the
 * slot's amount and type changes and to the panel's selection change, and OnDestroy undoes those
 * subscriptions. Selecting the element makes it the panel's selected slot and hovered tea, and
 * clicking hands control to the panel, which moves focus to the herb list.
 */
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.Common.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace LanraRen.BloodlessGame {
    public class TeaSlotUIElement : MonoBehaviour, ISelectHandler, IDeselectHandler {
        public Image icon;
        public TextMeshProUGUI amountText;
        public Button button;
        public GameObject[] disableWhileEmpty;
        public SelectionEffect[] slotSelectedEffects;
        public ITeaSlot Slot { get; private set; }
        private TeaPanel owner;
        public UnityEvent onRefresh;
        private RectTransform rectTransf;

        public void Initialize(TeaPanel owner, ITeaSlot slot) {
            this.Slot = slot;
            this.owner = owner;
            rectTransf = GetComponent<RectTransform>();
            RefreshType();
            RefreshAmount();
            // Forces an immediate layout pass so sizes match the new text and icon at once.
            RebuildLayout();
            // Subscriptions are made after the first draw; OnDestroy skips cleanup when Slot is
            // null, which means Initialize never ran.
            slot.AmountChanged += OnSlotAmountChanged;
            slot.TypeChanged += RefreshType;
            button.onClick.AddListener(OnClick);
            owner.SelectedSlotChanged += OnSlotChanged;
        }

        private void RebuildLayout() {
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransf);
        }

        private void OnSlotAmountChanged() {
            RefreshAmount();
            onRefresh.Invoke();
        }

        private void OnClick() {
            owner.OnTeaSlotClicked(this);
        }

        private void OnSlotChanged() {
            foreach (var effect in slotSelectedEffects) {
                // Each element compares itself with the panel's selection and switches all of its
                // effects on or off.
                effect.SetSelected(owner.SelectedSlot == this);
            }
        }

        private void RefreshType() {
            // The amount is hidden for a tea type that is not valid, and the icon is hidden when
            // the type has no big icon.
            amountText.gameObject.SetActive(Slot.TeaType.IsValidType);
            icon.sprite = Slot.Icon;
            icon.gameObject.SetActive(Slot.TeaType.iconBig != null);
        }

        private void OnDestroy() {
            if (Slot == null) {
                return;
            }
            Slot.AmountChanged -= OnSlotAmountChanged;
            Slot.TypeChanged -= RefreshType;
            owner.SelectedSlotChanged -= OnSlotChanged;
        }

        private void RefreshAmount() {
            amountText.text = $"{Slot.Amount}/{Slot.Capacity}";
            foreach(var obj in disableWhileEmpty) {
                // At amount 0 every listed object is hidden, and any amount above 0 shows them
                // all.
                obj.gameObject.SetActive(Slot.Amount > 0);
            }
        }

        void ISelectHandler.OnSelect(BaseEventData eventData) {
            // The slot is set before the hovered tea, so slot listeners run before the label
            // refresh that follows.
            owner.SetSlot(Slot.Index);
            owner.SetHoveredTea(Slot.TeaType);
        }

        void IDeselectHandler.OnDeselect(BaseEventData eventData) {
        }
    }
}
