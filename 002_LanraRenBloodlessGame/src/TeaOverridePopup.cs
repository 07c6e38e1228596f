/*
 * Asks the player to confirm replacing a non-empty tea slot with another herb and reports the
 * answer to a callback. Show fills one display with the slot's current contents and one with the
 * predicted result, formats the localized message, and subscribes to the Submit and Cancel input
 * actions. OnResult forwards the answer, fires the matching event and closes the popup, and
 * OnClose removes the input handlers that Show added.
 */
using LanraRen.BloodlessGame.Input;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.Common.UI;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame {
    public class TeaOverridePopup : Popup {
        [Serializable]
        public class SlotDisplay {
            public Image icon;
            public TextMeshProUGUI text;

            /// <summary>
            /// The text shows fill over capacity, for example 3/5.
            /// </summary>
            public void Show(Sprite iconSprite, int resultFill, int capacity) {
                icon.sprite = iconSprite;
                text.text = $"{resultFill}/{capacity}";
            }
        }
        public UnityEvent onSuccess;
        public UnityEvent onCancel;
        [TextArea]
        public string messageTemplate = "SELECTED CONTAINER IS FILLED WITH {0} SIPS OF {1}], ARE YOU SURE YOU WANT TO OVERRIDE FOR[{2} SIP OF {3}]?";
        public SlotDisplay currentSlotDisplay;
        public SlotDisplay futureSlotDisplay;
        public TextMeshProUGUI messageDisplay;
        public LocalizedString localizedTemplate;
        private TeaWardrobe inventory;

        private Action<bool> callback;
        private BloodlessInput bloodlessInput;
        private BloodlessInput.UIActions UIActions => bloodlessInput.UI;

        private UnityEngine.Localization.Tables.StringTable table;

        public void Show(TeaItem teaType, ITeaSlot slot, Action<bool> callback ) {
            inventory = BloodlessGameStateManager.Instance.TeaWardrobe;
            bloodlessInput = BloodlessInputManager.Instance.Input;
            table = LocalizationSettings.StringDatabase.GetTable("ItemInfo");
            this.callback = callback;

            currentSlotDisplay.Show(slot.Icon, slot.Amount, slot.Capacity);
            // The new contents replace the old ones and are capped by capacity: 7 herbs in a slot
            // of 5 gives 5, and 2 herbs gives 2.
            int resultAmount = Mathf.Min(inventory.GetHerbCount(teaType), slot.Capacity);
            // The icon variant follows the size of the slot.
            futureSlotDisplay.Show(slot.IsSmall ? teaType.iconSmall : teaType.iconBig, resultAmount, slot.Capacity);

            // Template arguments, in order: current amount, current tea name, amount after the
            // override, new tea name, with both names taken from the ItemInfo table.
            messageDisplay.text = string.Format(localizedTemplate.GetLocalizedString(), 
                slot.Amount, 
                table.GetEntry(slot.TeaType.localizationId + "_displayName").GetLocalizedString(),
                resultAmount,
                table.GetEntry(teaType.localizationId + "_displayName").GetLocalizedString()
                );

            // Submit answers in its performed phase and Cancel in its canceled phase; both
            // handlers are removed again in OnClose.
            UIActions.Submit.performed += OnInput;
            UIActions.Cancel.canceled += OnInput;
        }

        protected override void OnClose() {
            UIActions.Submit.performed -= OnInput;
            UIActions.Cancel.canceled -= OnInput;
        }

        private void OnInput(InputAction.CallbackContext obj) {
            // One handler serves both actions and tells them apart by comparing the action that
            // fired.
            if(obj.action == UIActions.Submit) {
                OnResult(true);
            }else if(obj.action == UIActions.Cancel) {
                OnResult(false);
            }
        }

        private void OnResult(bool accepted) {
            // The callback runs before the events and Close, so it can change the slot and move
            // focus while the popup is still open.
            callback?.Invoke(accepted);
            if (accepted) {
                onSuccess.Invoke();
            } else {
                onCancel.Invoke();
            }
            Close();
        }
    }
}
