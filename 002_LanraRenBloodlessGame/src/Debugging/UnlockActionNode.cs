/*
 * Grants a configurable bundle of progress in one press: trinkets and trinket slots, tea slots,
 * herbs, prepared teas, special attacks, player actions, raised flags, currency and other items.
 * Each group is driven by its own serialized field, so a false bool or an empty array skips that
 * group.
 */
using LanraRen.Basics;
using LanraRen.Blackboards;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.BloodlessGame.Shops;
using LanraRen.BloodlessGame.Status;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.UI;
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.Debugging
{
    public class UnlockActionNode : ActionButtonActionNodeBase
    {
        [System.Serializable]
        public class CurrencyGain
        {
            public ShopCurrency currency;
            public int amount = 99;
        }

        public bool allTrinkets;
        public bool maxOutTrinketSlots;
        public bool unlockTeaSlots;
        public int[] teaSlotsToUnlock = { 3, 1, 3, 1 };
        [FormerlySerializedAs("specials")]
        public SpecialAttackActionNode[] specialsOld;
        public SpecialAttackItem[] specials;
        public TeaItem[] teaHerbs;
        public PlayerActionSetGraph[] actions;
        public FlagVariable[] flags;
        public TeaItem[] teasToPrepare;
        public InventoryItemBase[] itemsToUnlock;
        public CurrencyGain[] currencyGains;

        public override void Fire()
        {
            var wardrobe = BloodlessGameStateManager.Instance.TrinketWardrobe;
            var teaWardrobe = BloodlessGameStateManager.Instance.TeaWardrobe;

            if (allTrinkets)
                wardrobe.UnlockAll();
            if (maxOutTrinketSlots)
                wardrobe.SetMaxSlots(15);
            if (unlockTeaSlots)
            {
                // Only indices from the current unlocked count onward are used. With 2 slots
                // already unlocked and {3, 1, 3, 1}, entries 2 and 3 are passed, that is 3 and
                // then 1.
                for (int i = teaWardrobe.UnlockedSlotsAmount; i < teaSlotsToUnlock.Length; ++i)
                    teaWardrobe.UnlockSlot(teaSlotsToUnlock[i]);
            }

            foreach (var herb in teaHerbs)
                BloodlessUtils.Pickup(herb.herbItem, 99);
            // Each slot is switched to the tea at its own Index and filled to its capacity without
            // spending. The loop ends at the first slot whose Index lies past the end of
            // teasToPrepare.
            foreach (var slot in teaWardrobe.Slots)
            {
                if (slot.Index >= teasToPrepare.Length)
                    break;
                teaWardrobe.ChangeSlotType(slot.Index, teasToPrepare[slot.Index]);
                teaWardrobe.FillSlotWithoutSpending(slot.Index, slot.Capacity);
            }

            foreach (var item in specials)
                BloodlessUtils.Unlock(item, 1);

            foreach (var action in actions)
                PlayerUpgrades.Instance.ActionsUnlockStatus.UnlockAction(action);

            foreach (var flag in flags)
                flag.Raise();

            // Each gain adds its amount, 99 by default, to the wallet of its currency.
            foreach (var gain in currencyGains)
                BloodlessEconomy.Instance.walletTable[gain.currency].Gain(gain.amount);

            foreach (var item in itemsToUnlock)
                BloodlessUtils.Unlock(item, 1);
        }
    }
}
