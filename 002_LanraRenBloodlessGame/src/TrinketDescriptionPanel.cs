/*
 * Shows the title, description and cost of whichever trinket the owning TrinketPanel reports as
 * focused, switching the localized string references as the focus moves.
 */
using LanraRen.Common.UI;
using UnityEngine;
using UnityEngine.Localization.Components;

namespace LanraRen.BloodlessGame {
    public class TrinketDescriptionPanel : MonoBehaviour {
        public LocalizeStringEvent title;
        public LocalizeStringEvent description;

        public DiscreteBar costBar;
        private TrinketPanel owner;

        public void Initialize(TrinketPanel owner) {
            this.owner = owner;
            owner.FocusedItemChanged += OnTrinketChanged;
            costBar.Build(0, 7);
        }

        private void OnTrinketChanged(TrinketUIEl trinket) {
            Show(trinket.DisplayedTrinket);
        }

        private void Show(ITrinketDisplay trinket) {
            // Uses the ItemInfo table with the "_displayName" and "_description" key suffixes, the
            // same scheme as the tea panel.
            title.StringReference = new UnityEngine.Localization.LocalizedString("ItemInfo", trinket.LocalizationId + "_displayName");
            description.StringReference = new UnityEngine.Localization.LocalizedString("ItemInfo", trinket.LocalizationId + "_description");
            costBar.SetValue(trinket.Cost);
        }
    }
}
