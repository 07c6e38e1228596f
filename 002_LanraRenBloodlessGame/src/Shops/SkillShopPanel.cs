/*
 * Shop panel always bound to the economy's skill shop.
 */
using LanraRen.Common.ItemSystem;

namespace LanraRen.BloodlessGame.Shops
{
    

    public class SkillShopPanel : ShopUIBase
    {
        protected override IShopInstance GetShopInstance()
        {
            return BloodlessEconomy.Instance.SkillShop;
        }
    }
}
