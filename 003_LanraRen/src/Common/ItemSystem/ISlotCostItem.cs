/*
 * Exposes how many slots an item costs, as an integer.
 */
namespace LanraRen.Common.ItemSystem
{
    public interface ISlotCostItem
    {
        int SlotCost { get; }
    }
}
