/*
 * As a dialogue step, shows an item notification and, once it finishes, adds amount of the item to
 * the player and lets the dialogue continue.
 */
using LanraRen.Basics;
using LanraRen.BloodlessGame.Notifications;
using LanraRen.Common.Dialogue;
using LanraRen.Common.ItemSystem;
using UnityEngine;

namespace LanraRen.BloodlessGame.Content
{
    public class GiveItemInDialogueTrigger : DialogueObject
    {
        public InventoryItemBase item;
        public int amount = 1;
        public bool deactivateOnTrigger;
        public string nameOverride;
        public Sprite spriteOverride;

        protected override void RunWithCallback(System.Action callback)
        {
            MonoSingleton<NotificationManager>.Instance.RunItemNotification(item, () => {
                BloodlessUtils.Pickup(item, amount);
                callback();
            }, false, spriteOverride);

            // Deactivation happens at once, before the notification finishes, while the pickup
            // runs later in its callback.
            if (deactivateOnTrigger)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
