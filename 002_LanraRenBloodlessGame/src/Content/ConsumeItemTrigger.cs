/*
 * Spends a number of one item from the inventory that holds it when triggered.
 */
using LanraRen.Common.ItemSystem;
using JammerTools.Common;
using UnityEngine;

namespace LanraRen.BloodlessGame.Content
{
    public class ConsumeItemTrigger : MonoTrigger
    {
        public InventoryItemBase item;

        public bool safe = true;
        public int amount = 1;

        protected override void OnTriggered()
        {
            // With safe set, the amount is clamped to what is owned: owning 2 with amount 3 spends
            // 2, and owning 0 gives 0, so a warning is logged instead.
            int properAmount = safe ? Mathf.Min(BloodlessUtils.GetCount(item), amount) : amount;
            if (properAmount > 0)
            { 
                BloodlessUtils.GetInventory(item).Spend(item, properAmount); 
            }
            else
            {
                Debug.LogWarning($"Tried to consume the item {item}, but you don't have enough");
            }
        }
    }
}
