/*
 * Adds a configured amount of one shop currency to that currency's wallet in the economy's wallet
 * table when the node fires.
 */
using LanraRen.BloodlessGame.Shops;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.UI;

namespace LanraRen.BloodlessGame.Debugging
{
    public class AddCurrencyNode : ActionButtonActionNodeBase
    {
        public ShopCurrency currency;
        public int amount = 1;

        public override void Fire()
        {
            BloodlessEconomy.Instance.walletTable.GetWalletFor(currency).Gain(amount);
        }
    }
}
