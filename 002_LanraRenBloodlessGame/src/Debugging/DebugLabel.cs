/*
 * Base class for debug labels bound to a target of type T. Every frame the TextMeshPro text is
 * rewritten from GetText, and subclasses may recolor it through GetColor.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame.Debugging
{
    public abstract class DebugLabel<T> : MonoBehaviour
    {
        public TextMeshProUGUI text;
        public T targetOverride;

        protected T target { get; private set; }

        protected abstract string GetText();

        private void Start()
        {
            // The target is resolved once, in Start: the override if set, otherwise the first T
            // found on this object or its parents.
            if (targetOverride != null)
                target = targetOverride;
            else
                target = GetComponentInParent<T>();
        }

        private void Update()
        {
            text.text = GetText();
            // A null from GetColor keeps the label's current color.
            text.color = GetColor() ?? text.color;
        }

        protected virtual Color? GetColor() => null;
    }
}
