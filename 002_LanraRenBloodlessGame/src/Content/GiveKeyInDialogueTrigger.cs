/*
 * As a dialogue step, shows the key in an item notification and, once it finishes, unlocks one of
 * that key for the player before the dialogue continues.
 */
using LanraRen.Basics;
using LanraRen.BloodlessGame.Notifications;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.Common.Dialogue;
using UnityEngine;

namespace LanraRen.BloodlessGame.Content
{
    public class GiveKeyInDialogueTrigger : DialogueObject
    {
        public KeyItem key;
        public Sprite spriteOverride;

        protected override void RunWithCallback(System.Action callback)
        {
            MonoSingleton<NotificationManager>.Instance.RunItemNotification(key, () => {
                BloodlessUtils.Unlock(key, 1);
                callback();
            }, false, spriteOverride);

           
        }
    }
}
