/*
 * Represents one herb button in the tea panel and fills the panel's selected slot with that herb
 * when clicked. Initialize binds it to the panel and herb type, sets the icon, subscribes to
 * locale changes and renders the name and count. A click aborts when no herbs are left, fills a
 * matching slot that has room, retypes and fills an empty slot, and otherwise asks through
 * TeaOverridePopup, filling the slot only if the player accepts. Selecting the button reports its
 * herb to the panel as the hovered tea.
 */
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.Common.UI;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame {
    public class TeaHerbUIElement : MonoBehaviour, ISelectHandler {
        public UnityEvent onSuccess;
        public UnityEvent onFailure;
        public string nameFormat = "{0} - {1}";
        public Button button;
        public Image icon;
        public TextMeshProUGUI nameText;
        public TextMeshProUGUI amountText;

        private TeaPanel owner;
        private TeaWardrobe teaInventory;
        private TeaItem teaType;
        private bool useShortDescription;

        private void Awake() {
            // Awake runs before Initialize, so this tests the amount text as authored in the
            // prefab, before Refresh replaces it with a number.
            useShortDescription = amountText.text.Contains("{1}");
        }

        public void Initialize(TeaPanel owner, TeaItem teaType) {
            this.owner = owner;
            this.teaType = teaType;
            teaInventory = BloodlessGameStateManager.Instance.TeaWardrobe;
            icon.sprite = teaType.herbItem.sprite;
            button.onClick.AddListener(OnClick);
            //Update text when selected locale changes
            LocalizationSettings.SelectedLocaleChanged -= OnLocaleChanged;
            LocalizationSettings.SelectedLocaleChanged += OnLocaleChanged;

            //Prepare initial text
            Refresh();
        }

        private void OnLocaleChanged(Locale _) => Refresh();

        private void OnDestroy() {
            LocalizationSettings.SelectedLocaleChanged -= OnLocaleChanged;
        }

        /// <summary>
        /// With the default nameFormat, a display name X and no short description, desc becomes "X
        /// - ".
        /// </summary>
        private void Refresh() {
            amountText.text = HerbCount.ToString();
            string nameKey = $"{teaType.localizationId}_displayName";
            string itemName = new LocalizedString("ItemInfo", nameKey).GetLocalizedString();
            string valueKey = useShortDescription ? $"{teaType.localizationId}_shortDescription" : "";
            string txtValue = useShortDescription ? new LocalizedString("ItemInfo", valueKey).GetLocalizedString() : "";
            string desc = string.Format(nameFormat, itemName, txtValue);
            nameText.text = desc;
        }

        /// <summary>
        /// Read live from the wardrobe on each use, so the count is current after every fill.
        /// </summary>
        private int HerbCount => teaInventory.GetHerbCount(teaType);

        private void OnClick() {
            // A click acts on whichever slot the panel currently has selected, not on a slot tied
            // to this element.
            var slot = owner.SelectedSlot.Slot;

            //If no more herbs are left, abort
            if (HerbCount <= 0) {
                onFailure?.Invoke();
                return;
            }

            //If the tea type matches and the container has space, fill it
            if (slot.TeaType == teaType) {
                if (slot.IsFull) {
                    onFailure?.Invoke();
                } else {
                    FillSlot(slot);
                }
            } else {
                //If empty, just set this herb as type and fill
                if (slot.Amount == 0) {
                    teaInventory.ChangeSlotType(slot.Index, teaType);
                    FillSlot(slot);
                } else {
                    //If not empty, Open warning panel
                    Popup.Spawn<TeaOverridePopup>().Show(teaType, slot, OnOverrideResult);
                }
            }
        }

        private void FillSlot(ITeaSlot slot) {
            // onSuccess fires before the wardrobe call, and Refresh then rereads the herb count
            // afterwards.
            onSuccess?.Invoke();
            teaInventory.FillSlotWithCurrentType(slot.Index);
            Refresh();
        }

        private void OnOverrideResult(bool accepted) {
            if (accepted) {
                // The slot is read again when the answer arrives rather than being kept from the
                // click.
                var slot = owner.SelectedSlot.Slot;
                teaInventory.ChangeSlotType(slot.Index, teaType);
                FillSlot(slot);
            }

            //Re-focus herb el
            EventSystem.current.SetSelectedGameObject(this.gameObject);
        }

        void ISelectHandler.OnSelect(BaseEventData eventData) {
            // Runs on selection by navigation or click, updating the panel's hovered tea and its
            // label.
            owner.SetHoveredTea(teaType);
        }
    }
}
