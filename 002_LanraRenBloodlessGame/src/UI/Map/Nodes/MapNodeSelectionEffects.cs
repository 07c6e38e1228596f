/*
 * Shows the panel's selection indicator at the owning node whenever this effect applies a selected
 * state. Deselection leaves the indicator where it is.
 */
using LanraRen.Common.UI;
using UnityEngine;

namespace LanraRen.BloodlessGame.UI.Map.Nodes
{
    public class MapNodeSelectionEffects : SelectionEffect
    {
        private MapNode owner;
        protected override void OnAwake()
        {
            owner = GetComponent<MapNode>();
        }

        protected override void OnApply(bool selected)
        {
            if(selected)
                owner.Panel.selectionIndicator.Show(owner);
        }
    }
}
