/*
 * Balance display bound to one ShopCurrency: it fetches that currency's wallet from the shared
 * economy and sets the currency's icon before the base refresh.
 */
using LanraRen.Common.ItemSystem;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame.Shops
{
    

    public class GenericWalletBalanceDisplay : WalletBalanceDisplay
    {
        public ShopCurrency currency;
        public Image icon;

        protected override Wallet FindWallet()
        {
            return BloodlessEconomy.Instance.walletTable.GetWalletFor(currency);
        }

        protected override void Refresh()
        {
            icon.sprite = currency.icon;
            
            base.Refresh();
        }
    }
}
