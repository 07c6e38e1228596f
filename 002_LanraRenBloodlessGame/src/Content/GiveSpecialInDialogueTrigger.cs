/*
 * As a dialogue step, shows a special attack item in a notification and, once that finishes,
 * unlocks it for the player and then lets the dialogue continue.
 */
using LanraRen.Basics;
using LanraRen.BloodlessGame.Notifications;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Common.Dialogue;
using UnityEngine;

namespace LanraRen.BloodlessGame.Content
{
    public class GiveSpecialInDialogueTrigger : DialogueObject
    {
        public SpecialAttackItem item;
        public Sprite spriteOverride;

        protected override void RunWithCallback(System.Action callback)
        {
            MonoSingleton<NotificationManager>.Instance.RunItemNotification(item, () => {
                BloodlessUtils.Unlock(item, 1);
                callback();
            }, false, spriteOverride);

           
        }
    }
}
