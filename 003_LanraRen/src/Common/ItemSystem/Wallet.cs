/*
 * Holds one currency balance and raises BalanceChanged after every change, plus GainedBalance with
 * the amount on gains.
 */
using LanraRen.Common.Debugging;
using LanraRen.Common.ItemSystem;
using System;
using UnityEngine;

namespace LanraRen.Common.ItemSystem
{
    public class Wallet
    {
        public int Balance { get; private set; }

        public event Action BalanceChanged;
        public event Action<int> GainedBalance;

        public bool CanSpend(int cost)
        {
            return Balance >= cost;
        }

        public void Spend(int value)
        {
            // Spending expects a positive amount within the balance; for example, spending 3 from
            // 5 leaves 2.
            PnSDebugging.Assert(value > 0, $"Trying to spend an invalid value:  {value}");
            PnSDebugging.Assert(CanSpend(value), $"Trying to spend {value} without enough balance (balance is{Balance})");
            Balance -= value;

            BalanceChanged?.Invoke();
        }

        public void Gain(int value)
        {
            Balance += value;

            GainedBalance?.Invoke(value);
            BalanceChanged?.Invoke();
        }

        public void ResetBalanceTo(int value)
        {
            // Sets the balance without raising GainedBalance, even when the balance grows.
            Balance = value;
            BalanceChanged?.Invoke();
        }
    }
}
