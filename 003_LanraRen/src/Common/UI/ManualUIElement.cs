/*
 * Selectable element that shows one item through the LabelSets among its children, localized from
 * the table named by tableID. Init sets the item, and OnLocaleChanged rebuilds the localized
 * wrapper and refreshes the labels. Being selected reports the element to the nearest
 * ISelectionNotifiable parent.
 */
using JammerTools;
using UnityEngine;
using UnityEngine.Localization.Tables;

namespace LanraRen.Common.UI
{
    public class ManualUIElement : SelectionEffect, IItemUIElement
    {
        /// <summary>
        /// An empty id uses the default item table.
        /// </summary>
        public string tableID;
        private ISelectionNotifiable owner;
        private IDisplayableItem originalItem;
        private LabelSet[] labels;

        public LocalizedDisplayableItem LocalizedItem { get; private set; }

        GameObject IItemUIElement.gameObject => base.gameObject;

        protected override void OnAwake()
        {
            owner = GetComponentInParent<ISelectionNotifiable>();
        }

        private void Start()
        {
            labels = GetComponentsInChildren<LabelSet>();
            // If Init ran before Start, the LabelSets were not yet collected and its refresh did
            // nothing, so the labels are filled here.
            if (originalItem != null)
            {
                RefreshLabels();
            }
        }


        public void Init(IDisplayableItem item)
        {
            this.originalItem = item;
            LocalizedItem = LocalizedDisplayableItem.GenerateFromTable(item, tableID);
            RefreshLabels();
        }

        /// <summary>
        /// Init must have run first, because this reuses originalItem.
        /// </summary>
        public void OnLocaleChanged()
        {
            // The wrapper fetches its table on construction, so a new one is built to pick up the
            // strings for the new locale.
            LocalizedItem = LocalizedDisplayableItem.GenerateFromTable(originalItem, tableID);
            RefreshLabels();
            // The owner is notified again, so whatever it shows for the selected item uses the new
            // text.
            if (IsSelected())
            {
                owner.OnItemSelected(this);
            }
        }

        private void RefreshLabels()
        {
            if (labels == null)
                return;
            foreach (LabelSet label in labels)
            {
                label.Refresh(LocalizedItem);
            }
        }


        protected override void OnApply(bool selected)
        {
            if (selected)
            {
                owner.OnItemSelected(this);
            }
        }

        public StringTable GetTable()
        {
            return LocalizedDisplayableItem.GetTable(tableID);
        }
    }
}
