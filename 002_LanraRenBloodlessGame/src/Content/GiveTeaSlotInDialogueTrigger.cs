/*
 * As a dialogue step, plays the player's receive-item animation with the gourd sprite and
 * localized name, then changes the tea wardrobe and continues the dialogue. After the animation,
 * giveSlot unlocks a slot of slotCapacity, and fillSlot sets slot 0 to teaType and fills it with
 * amount without spending.
 */
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.Common.Dialogue;
using LanraRen.Basics;
using LanraRen.GameStructure;
using UnityEngine;
using UnityEngine.Localization;

namespace LanraRen.BloodlessGame.Content
{
    public class GiveTeaSlotInDialogueTrigger : DialogueObject
    {
        public bool giveSlot = true;
        public int slotCapacity = 3;
        public bool fillSlot = false;
        public Sprite gourdSprite;
        public TeaItem teaType;
        public string itemNameLocalizationId = "tea_empty_displayName";
        public LocalizedString itemName;
        public int amount = 1;

        protected override void RunWithCallback(System.Action callback)
        {
            var player = MonoScene.Current.GetSceneComponent<PlayerCharacter>();
            var inventory = MonoSingleton<BloodlessGameStateManager>.Instance.TeaWardrobe;
            player.impl.ShowReceiveItemAnimation(gourdSprite, itemName.GetLocalizedString(), () => {
                if (giveSlot)
                {
                    inventory.UnlockSlot(slotCapacity);
                }
                if (fillSlot)
                {
                    // Filling always works on slot 0, regardless of how many slots are unlocked.
                    inventory.ChangeSlotType(0, teaType);
                    inventory.FillSlotWithoutSpending(0, amount);
                }
                callback();
            });
        }
    }
}
