/*
 * In Awake, optionally tints this Image with the parent map node's palette color at
 * paletteColorIndex (default 2). When tinting is enabled, a MapNode must exist among the parents.
 */
using LanraRen.BloodlessGame.UI.Map.Nodes;
using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame.UI.Map
{
    public class MapPanelDecoration : MonoBehaviour
    {
        public bool usePaletteColorTint;
        public int paletteColorIndex = 2;

        private MapNode node;
        private Image img;

        private void Awake()
        {
            img = GetComponent<Image>();
            node = GetComponentInParent<MapNode>();

            if (usePaletteColorTint)
            {
                img.color = node.palette.GetColor(paletteColorIndex);
            }
        }
    }
}
