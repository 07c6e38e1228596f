/*
 * Generic seller contract: per-entry price, lock, hidden and sold-out checks, purchase of an
 * amount, and wallet lookup; PurchaseCallback carries a success flag and amount.
 */
namespace LanraRen.Common.ItemSystem
{
    public delegate void PurchaseCallback(bool success, int amount);

    public interface ISellerInstance<T> 
    {
        int CalculatePrice(T entry);
        bool IsPurchaseLocked(T entry);
        bool IsPurchaseHidden(T entry);
        bool IsSoldOut(T entry);
        void PerformPurchase(T entry, int amount);

        Wallet GetWalletFor(T entry);
    }
}
