/*
 * Moves the indicator to a node's selection position and labels it with the localized location
 * name, or with the undiscovered placeholder for hidden nodes. The immediate layout rebuild
 * applies the label's new size within the same frame.
 */
using LanraRen.BloodlessGame.UI.Map.Nodes;
using LanraRen.Basics;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame.UI.Map
{
    public class MapPanelSelectionIndicator : MonoBehaviour
    {
        public RectTransform rebuildTransform;
        public LocalizedString undiscoveredName;

        public TextMeshProUGUI areaLabel;

        public void Show(MapNode node)
        {
            areaLabel.text = node.IsDiscovered ? node.locationName.GetLocalizedString() : undiscoveredName.GetLocalizedString();
            
            transform.position = node.SelectionPosition;
            
            LayoutRebuilder.ForceRebuildLayoutImmediate(rebuildTransform);
        }
    }
}
