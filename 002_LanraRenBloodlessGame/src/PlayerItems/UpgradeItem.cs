/*
 * Upgrade item, collected instantly into the "upgrades" inventory, whose acquisition changes state
 * in the game-state manager's wardrobes instead of holding a count.
 */
using LanraRen.Common.ItemSystem;
using LanraRen.Basics;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerItems
{
    [CreateAssetMenu(menuName = "Bloodless/Economy/ShopItem/Upgrade Item")]
    public class UpgradeItem : InventoryItemBase
    {
        public Upgrade upgrade;
        public int gourdCapacity = 1;
        public bool giveTea;
        public TeaItem tea;
        public int fillAmount;

        public override CollectMode collectMode => CollectMode.Instant;
        public override string InventoryID => "upgrades";

        /// <summary>
        /// The amount is not used, and upgrades other than Gourd and TrinketSlot do nothing here.
        /// </summary>
        public override void OnAcquired(int amount)
        {
            if (upgrade == Upgrade.Gourd)
            {
                //add health vessel array
                var wardrobe = MonoSingleton<BloodlessGameStateManager>.Instance.TeaWardrobe;
                // Without giveTea, a slot with gourdCapacity is only unlocked.
                if (!giveTea)
                {
                    wardrobe.UnlockSlot(gourdCapacity);
                }

                if (giveTea)
                {
                    // Every later step works on the index the unlock returns: select that slot,
                    // set its tea, fill it without spending, then drop any slots left empty.
                    var slotIndex = wardrobe.UnlockSlot(gourdCapacity).Index;
                    wardrobe.SetSlot(slotIndex);
                    wardrobe.ChangeSlotType(slotIndex, tea);
                    wardrobe.FillSlotWithoutSpending(slotIndex, fillAmount);
                    wardrobe.ClearEmptySlots();
                }



            }

            if (upgrade == Upgrade.TrinketSlot)
            {
                Debug.LogWarning("Trinket slot unlock by hack lol");
                // Adds a slot to the trinket wardrobe once per acquisition.
                MonoSingleton<BloodlessGameStateManager>.Instance.TrinketWardrobe.IncreaseSlots();
            }
        }




        public enum Upgrade
        {
            Health, //no longer used probably?
            Mana, //no longer used probably?
            Stamina, //no longer used probably?
            Gourd, //used!
            TrinketSlot //used!
        }
    }
}
