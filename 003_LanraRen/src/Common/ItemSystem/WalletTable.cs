/*
 * Holds one new Wallet for each currency passed to the constructor and looks wallets up by
 * currency; Reset sets every balance back to zero.
 */
using System.Collections.Generic;
using System.Linq;

namespace LanraRen.Common.ItemSystem
{
	public class WalletTable
	{
		private Dictionary<ShopCurrency, Wallet> wallets = new Dictionary<ShopCurrency, Wallet>();

		public WalletTable(ShopCurrency[] currencies)
		{
			wallets = currencies.ToDictionary(w => w, w => new Wallet());
		}

		public Wallet this[ShopCurrency currency] => GetWalletFor(currency);

		public Wallet GetWalletFor(ShopCurrency currency)
		{
			// A currency not given to the constructor throws KeyNotFoundException.
			return wallets[currency];
		}

		public IEnumerable<KeyValuePair<ShopCurrency, Wallet>> AllWallets => wallets;

		public void Reset()
		{
			foreach (Wallet wallet in wallets.Values)
			{
				wallet.ResetBalanceTo(0);
			}
		}
	}
}
