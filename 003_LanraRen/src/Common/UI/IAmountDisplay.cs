/*
 * Exposes an integer amount for display.
 */
namespace LanraRen.Common.UI
{
    public interface IAmountDisplay
    {
        int Amount { get; }
    }
}
