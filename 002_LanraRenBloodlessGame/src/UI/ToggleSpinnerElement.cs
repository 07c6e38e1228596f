/*
 * Spinner over a boolean where both directions flip the value, so a step never fails. The shown
 * text swaps between two localized strings from the GameStrings table.
 */
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;

namespace LanraRen.BloodlessGame.UI
{
    public class ToggleSpinnerElement : GenericSpinnerElement
    {
        public string localizedIdOn = "toggle_on";
        public string localizedIdOff = "toggle_off";
        
        private bool value;

        public LocalizeStringEvent text;
        
        public UnityEvent<bool> onValueChanged;

        protected override bool OnNext()
        {
            Toggle();
            return true;
        }

        protected override bool OnPrevious()
        {
            Toggle();
            return true;
        }

        private void Toggle()
        {
            value = !value;
            Refresh();
            onValueChanged.Invoke(value);
        }

        public void SetIsOnWithoutNotify(bool value)
        {
            // Unlike Toggle, this updates the text without raising onValueChanged.
            this.value = value;
            Refresh();
        }

        private void Refresh()
        {
            // A new LocalizedString is assigned on each refresh, keyed by the id matching the
            // value.
            text.StringReference = new LocalizedString("GameStrings", value ? localizedIdOn : localizedIdOff);
        }
    }
}
