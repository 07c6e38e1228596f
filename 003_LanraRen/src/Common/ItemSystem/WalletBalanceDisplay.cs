/*
 * Text label that shows a wallet's balance: a subclass finds the wallet, and the label redraws on
 * each balance change until it is destroyed.
 */
using TMPro;
using UnityEngine;

namespace LanraRen.Common.ItemSystem
{
    public abstract class WalletBalanceDisplay : MonoBehaviour
    {
        public TextMeshProUGUI text;
        private Wallet wallet;
        
        private void Start()
        {
            wallet = FindWallet();
            // FindWallet must return a wallet here, or subscribing throws NullReferenceException.
            wallet.BalanceChanged += Refresh;
            Refresh();
        }

        private void OnDestroy()
        {
            if (wallet != null)
            {
                wallet.BalanceChanged -= Refresh;
            }
        }

        protected abstract Wallet FindWallet();

        protected virtual void Refresh()
        {
            text.text = wallet.Balance.ToString();
        }
    }
}
