/*
 * A UI element pairing a localized displayable item with its entry.
 */
using LanraRen.Common.UI;

namespace LanraRen.Common.ItemSystem
{
    public interface ISellerUIElement<TEntry>
    {
        LocalizedDisplayableItem DisplayableItem { get; }

        TEntry Entry { get; }
    }
}
