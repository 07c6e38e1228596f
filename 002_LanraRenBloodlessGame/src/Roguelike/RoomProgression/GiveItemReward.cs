/*
 * Room modifier that, during setup, fetches the scene's chest builder and overwrites its reward
 * with a choice trigger holding one option for the stored item; the icon and debug name also read
 * that item.
 */
using LanraRen.Common.ChoiceSelection;
using LanraRen.Common.ItemSystem;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike.RoomProgression
{
    /// <summary>
    /// Room modifier that sets the room's chest reward to a choice of a fixed item.
    /// </summary>
    [System.Serializable]
    public class GiveItemReward : IRoomModifier
    {
        /// <summary>
        /// Set either through the inspector or the constructor.
        /// </summary>
        [SerializeField] private InventoryItemBase item;

        public GiveItemReward()
        {
        }

        public GiveItemReward(InventoryItemBase item)
        {
            this.item = item;
        }

        public void SetupRoom(IngameScene scene)
        {
            var chestBuilder = scene.GetSceneComponent<IRoguelikeChestBuilder>();
            // Assignment replaces whatever reward the chest builder held before.
            chestBuilder.ChestReward = ChoiceSelectionTrigger.FromOptions(
                new IChoiceOption[] { new ItemRewardChoiceOption(item) }
            );
        }

        /// <summary>
        /// Needs a non-null item, like DebugName and SetupRoom.
        /// </summary>
        public Sprite Icon => item.roguelikeGlobeSprite;
        public string DebugName => "Give Item " + item.name;
    }
}
