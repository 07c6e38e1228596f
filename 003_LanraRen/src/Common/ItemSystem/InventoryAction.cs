/*
 * Delegate type for handlers receiving InventoryEventArgs.
 */
namespace LanraRen.Common.ItemSystem
{
    public delegate void InventoryAction(InventoryEventArgs args);
}
