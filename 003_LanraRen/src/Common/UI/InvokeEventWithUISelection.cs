/*
 * Invokes a UnityEvent each time a select is applied. Deselects do nothing.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.Common.UI
{
    public class InvokeEventWithUISelection : SelectionEffect
    {
        public UnityEvent OnSelected;

        protected override void OnApply(bool value)
        {
            if (value)
                OnSelected?.Invoke();
        }
    }
}
