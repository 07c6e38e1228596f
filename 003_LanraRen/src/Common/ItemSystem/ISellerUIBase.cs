/*
 * Contract for a seller UI over elements of an entry type. It tracks a focused element, raises
 * events on focus changes and purchases, exposes the seller and a read-only flag, and attempts
 * purchases that report through a PurchaseCallback.
 */
using LanraRen.Common.ItemSystem;
using LanraRen.Common.UI;
using System;

namespace LanraRen.Common.ItemSystem
{
    public interface ISellerUIBase<TEl, TEntry> where TEl : ISellerUIElement<TEntry>
                                                where TEntry : IItemStockEntry
    {
        bool isReadonly { get; }

        event Action<TEl> FocusedItemChanged;
        event Action<TEl> MadePurchase;

        TEl FocusedItem { get; }

        void OnFocused(TEl element);
        void OnPurchase(TEl element);

        ISellerInstance<TEntry> Shop { get; }

        void TryPurchase(TEntry entry, PurchaseCallback callback);
    }
}
