/*
 * Shows the active tea slot of the game state's TeaWardrobe as an icon and a number, and follows
 * the wardrobe when its active slot changes. Start subscribes to the wardrobe and binds the
 * current slot if there is one. SetSlotTo moves the AmountChanged and TypeChanged handlers from
 * the old slot to the new one and refreshes both displays. OnDestroy removes all of these
 * subscriptions.
 */
using JammerTools;
using LanraRen.Basics;
using LanraRen.BloodlessGame.PlayerItems;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame.Combat
{
    public class ConsumableIndicator : MonoBehaviour
    {
        /// <summary>
        /// Raised only when an already bound slot is replaced, never for the first binding.
        /// </summary>
        public UnityEvent SwitchedEvent;

        public Image img;
        [SerializeField] TextMeshProUGUI text;

        private TeaWardrobe inventory;
        private ITeaSlot slot;

        private void Start()
        {
            inventory = MonoSingleton<BloodlessGameStateManager>.Instance.TeaWardrobe;
            inventory.ActiveSlotChanged += SetSlotTo;

            if (inventory.ActiveSlot != null)
            {
                SetSlotTo(inventory.ActiveSlot);
                UpdateValue();
            }
        }

        void SetSlotTo(ITeaSlot newSlot)
        {
            DeregisterSlotCallback();

            // Read before slot is overwritten; null means nothing was bound yet, so this binding
            // stays silent.
            bool firstTime = (slot == null);

            slot = newSlot;
            slot.AmountChanged += UpdateValue;
            slot.TypeChanged += UpdateIcon;

            UpdateIcon();
            UpdateValue();

            if (!firstTime)
                SwitchedEvent?.Invoke();
        }

        void DeregisterSlotCallback()
        {
            if (slot != null)
            {
                slot.AmountChanged -= UpdateValue;
                slot.TypeChanged -= UpdateIcon;
            }
        }

        void UpdateIcon()
        {
            img.sprite = slot.Icon;
            // The Image is disabled when the slot has no icon, so an empty slot shows nothing
            // instead of a blank Image.
            img.enabled = (img.sprite != null);
        }

        void OnDestroy()
        {
            DeregisterSlotCallback();

            if (inventory != null)
                inventory.ActiveSlotChanged -= SetSlotTo;
        }

        void UpdateValue()
        {
            text.text = slot.Amount.ToString();
        }
    }
}
