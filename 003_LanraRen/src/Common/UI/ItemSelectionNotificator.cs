/*
 * Selection effect that, when its object becomes selected, passes the item UI element on the same
 * object to the nearest ISelectionNotifiable parent. Deselection is ignored.
 */
using JammerTools;
using UnityEngine;

namespace LanraRen.Common.UI
{
    public class ItemSelectionNotificator : SelectionEffect
    {
        private IItemUIElement uiEl;
        private ISelectionNotifiable owner;

        protected override void OnAwake()
        {
            uiEl = GetComponent<IItemUIElement>();
            // GetComponentInParent also checks this object itself, and the owner is cached once in
            // Awake.
            owner = GetComponentInParent<ISelectionNotifiable>();
        }

        protected override void OnApply(bool selected)
        {
            if (selected)
            {
                owner.OnItemSelected(uiEl);
            }
        }
    }
}
