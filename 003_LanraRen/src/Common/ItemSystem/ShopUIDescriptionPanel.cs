/*
 * Non-generic description panel for shop entries, so Unity can attach it.
 */
using TMPro;

namespace LanraRen.Common.ItemSystem
{
    public class ShopUIDescriptionPanel : ItemDescriptionPanelBase<ShopUIElement, ShopEntry>
    {
    }
}
