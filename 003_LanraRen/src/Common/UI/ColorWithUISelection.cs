/*
 * Recolours UI graphics while selected. Each graphic's colour is captured at Awake and restored on
 * deselect, and selectedColor is used on select.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.Common.UI
{
    public class ColorWithUISelection : SelectionEffect
    {
        public Dictionary<Graphic, Color> defaultColors;
        public Graphic[] targets;
        public Color selectedColor = Color.white;

        protected override void OnAwake()
        {
            RefreshColors();
        }

        protected override void OnApply(bool value)
        {
            foreach (var target in targets)
                target.color = value ? selectedColor : defaultColors[target];
        }

        public void RefreshColors()
        {
            // Call this again after changing targets or their base colours. A target missing from
            // this snapshot throws on deselect.
            defaultColors = targets.ToDictionary(t => t, t => t.color);
        }
    }
}
