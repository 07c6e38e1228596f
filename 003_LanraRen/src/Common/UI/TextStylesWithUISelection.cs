/*
 * Adds or removes font style flags on text targets with selection. invert reverses which state
 * carries the flags.
 */
using TMPro;
using UnityEngine;

namespace LanraRen.Common.UI
{
    public class TextStylesWithUISelection : SelectionEffect
    {
        public FontStyles styles;
        public bool invert;
        public TextMeshProUGUI[] targets;

        protected override void OnAwake()
        {
        }

        protected override void OnApply(bool value)
        {
            foreach (var target in targets)
            {
                var current = target.fontStyle & ~styles;
                // Other style bits are kept. With styles set to Bold and invert on, selecting
                // removes Bold and deselecting adds it.
                target.fontStyle = value ^ invert ? current | styles : current;
            }
        }
    }
}
