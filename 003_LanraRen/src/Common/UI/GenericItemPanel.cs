/*
 * Holds a panel's current item selection and broadcasts it. Elements report through
 * OnItemSelected, which stores the element and raises SelectionChanged for listeners such as
 * description panels.
 */
using System;
using LanraRen.Common.ItemSystem;
using UnityEngine;

namespace LanraRen.Common.UI
{
    public class GenericItemPanel : MonoBehaviour, ISelectionProvider, ISelectionNotifiable
    {
        public event Action<IItemUIElement> SelectionChanged;
        public IItemUIElement Selection { get; private set; }
        public virtual IWardrobe Wardrobe => null;

        public bool isReadonly = true;

        public void OnItemSelected(IItemUIElement uiEl)
        {
            Selection = uiEl;
            SelectionChanged?.Invoke(uiEl);
        }
    }
}
