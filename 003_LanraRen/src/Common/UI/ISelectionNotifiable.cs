/*
 * Receives a call when an item UI element is selected.
 */
namespace LanraRen.Common.UI
{
    public interface ISelectionNotifiable
    {
        void OnItemSelected(IItemUIElement uiEl);
    }
}
