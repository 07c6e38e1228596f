/*
 * Narrows the seller contract to ShopEntry, adding inventory set, purchase options, UI override,
 * option refresh and per-entry status.
 */
using LanraRen.Common.ItemSystem;

namespace LanraRen.Common.ItemSystem
{
    public interface IShopInstance : ISellerInstance<ShopEntry>
    {
        InventorySet InventorySet { get; }
        ShopEntry[] PurchaseOptions { get; }
        ShopUIElement UIElementOverride { get; }

        void RefreshPurchaseOptions();
        ShopEntryStatus GetStatus(ShopEntry shopEntry);
    }
}
