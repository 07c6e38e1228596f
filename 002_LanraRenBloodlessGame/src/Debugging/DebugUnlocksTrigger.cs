/*
 * Grants a configurable batch of unlocks when Trigger is called: all trinkets, maximum trinket
 * slots, tea slots, 99 of each listed herb, special attacks and raised flags. The trinket and tea
 * wardrobes are fetched from the game state in Start, so Trigger depends on Start having run
 * first.
 */
using LanraRen.Basics;
using LanraRen.Blackboards;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.BloodlessGame.PlayerLogic;
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.Debugging
{
    public class DebugUnlocksTrigger : MonoBehaviour
    {
        #region Inspector interface

        public bool allTrinkets = true;
        public bool maxSlots;

        public int[] teaSlotsToUnlock = { 3, 3, 1, 1 };
        [FormerlySerializedAs("specials")]
        public SpecialAttackActionNode[] specialsOld;
        public SpecialAttackItem[] specials;

        public TeaItem[] teaHerbs;
        public FlagVariable[] flags;

        #endregion

        private TrinketWardrobe trinkets;
        private TeaWardrobe tea;

        private void Start()
        {
            trinkets = BloodlessGameStateManager.Instance.TrinketWardrobe;
            tea = BloodlessGameStateManager.Instance.TeaWardrobe;
        }

        public void Trigger()
        {
            if (allTrinkets)
                trinkets.UnlockAll();
            if (maxSlots)
                trinkets.SetMaxSlots(15);

            // Only slots past those already unlocked are added, and each is given its array entry.
            // With 1 slot unlocked and {3, 3, 1, 1}, indices 1 to 3 are unlocked with 3, 1 and 1.
            for (int i = tea.UnlockedSlotsAmount; i < teaSlotsToUnlock.Length; ++i)
                tea.UnlockSlot(teaSlotsToUnlock[i]);

            foreach (var herb in teaHerbs)
                BloodlessUtils.Pickup(herb.herbItem, 99);
            foreach (var item in specials)
                BloodlessUtils.Unlock(item, 1);

            foreach (var flag in flags)
                flag.Raise();
        }
    }
}
