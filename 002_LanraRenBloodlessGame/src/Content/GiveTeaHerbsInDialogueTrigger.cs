/*
 * As a dialogue step, grants the herb item of the chosen tea type after its notification, then
 * continues the dialogue.
 */
using LanraRen.Basics;
using LanraRen.BloodlessGame.Notifications;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.Common.Dialogue;
using UnityEngine;

namespace LanraRen.BloodlessGame.Content
{
    public class GiveTeaHerbsInDialogueTrigger : DialogueObject
    {
        public Sprite spriteOverride;
        public TeaItem teaType;
        public int amount;

        protected override void RunWithCallback(System.Action callback)
        {
            // The notification and pickup use the tea's herb item, not the tea; amount has no
            // default, so an unset field gives zero.
            var item = teaType.herbItem;
            MonoSingleton<NotificationManager>.Instance.RunItemNotification(item, () => {
                BloodlessUtils.Pickup(item, amount);
                callback();
            }, false, spriteOverride);

           
        }
    }
}
