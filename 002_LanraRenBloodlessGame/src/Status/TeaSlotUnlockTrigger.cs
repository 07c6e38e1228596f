/*
 * Trigger that unlocks one tea wardrobe slot with the set capacity, optionally skipping when any
 * slot is already unlocked.
 */
using JammerTools.Common;
using LanraRen.Basics;
using LanraRen.BloodlessGame.PlayerItems;

namespace LanraRen.BloodlessGame.Status
{
    public class TeaSlotUnlockTrigger : MonoTrigger
    {
        public bool ignoreIfHasSlots;
        /// <summary>
        /// Capacity given to the slot that this trigger unlocks.
        /// </summary>
        public int slotCapacity = 3;

        protected override void OnTriggered()
        {
            var wardrobe = MonoSingleton<BloodlessGameStateManager>.Instance.TeaWardrobe;

            if (ignoreIfHasSlots && wardrobe.UnlockedSlotsAmount > 0)
            {
                return;
            }

            wardrobe.UnlockSlot(slotCapacity);
        }
    }
}
