/*
 * Exposes the selected item UI element and an event on selection change.
 */
using System;

namespace LanraRen.Common.UI
{
    public interface ISelectionProvider
    {
        IItemUIElement Selection { get; }

        event Action<IItemUIElement> SelectionChanged;
    }
}
