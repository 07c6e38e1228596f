/*
 * A group of shop entries with an enabled flag.
 */
using LanraRen.Common.ItemSystem;

namespace LanraRen.Common.ItemSystem
{
    public interface IShopStockPack
    {
        ShopEntry[] Entries { get; }
        bool IsEnabled { get; }
    }
}
