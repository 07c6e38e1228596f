/*
 * Shows the Image only while selected by toggling its enabled flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.Common.UI
{
    [RequireComponent(typeof(Image))]
    public class ToggleImageWithUISelection : SelectionEffect
    {
        private Image img;

        protected override void OnAwake()
        {
            // The search starts at this object, so the required Image here is found first.
            // Inactive objects are included.
            img = GetComponentInParent<Image>(true);
            base.OnAwake();
        }

        protected override void OnApply(bool value)
        {
            img.enabled = value;
        }
    }
}
