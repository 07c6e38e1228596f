/*
 * Holds the node chosen in display mode and raises NodeChanged only when the selection actually
 * changes. MapNode instances listen to it and refresh their selection effects.
 */
using System;
using LanraRen.BloodlessGame.UI.Map.Nodes;
using UnityEngine;

namespace LanraRen.BloodlessGame.UI.Map
{
    public class MapPanelManualSelection : MonoBehaviour
    {
        public MapNode SelectedNode { get; private set; }

        public void Select(MapNode node)
        {
            if (SelectedNode == node)
                return;
            
            SelectedNode = node;
            NodeChanged?.Invoke();
        }

        public Action NodeChanged;
    }
}
