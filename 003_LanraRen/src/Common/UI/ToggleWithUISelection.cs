/*
 * Activates the target objects while selected, or while deselected when invert is set, using value
 * XOR invert.
 */
using UnityEngine;

namespace LanraRen.Common.UI
{
    public class ToggleWithUISelection : SelectionEffect
    {
        public GameObject[] targets;
        public bool invert;
        
        protected override void OnApply(bool value)
        {
            foreach (var target in targets)
                target.gameObject.SetActive(value ^ invert);
        }
    }
}
