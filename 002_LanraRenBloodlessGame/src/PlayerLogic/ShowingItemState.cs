/*
 * Plays the item pickup presentation. The item sprite is shown, and at the animation keyframe a
 * sound plays and a localized pickup notification is queued, followed by an extra message if one
 * was given. When the last notification closes, the end animation plays; half a second later the
 * state moves on and the caller's callback runs. Requests that arrive meanwhile are chained into
 * further ShowingItemState instances and shown in turn.
 */
using System;
using Cinemachine;
using JammerTools.Common;
using LanraRen.Basics;
using LanraRen.Common.Audio;
using LanraRen.Common.Dialogue;
using LanraRen.BloodlessGame.Notifications;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public class ShowingItemState : NoControlStateBase
    {
        /// <summary>
        /// Hides a base member of the same name and points at the body's item-collect references.
        /// </summary>
        private new PlayerBody.CollectItemConfigs configs => Body.itemCollectRefs;
        
        private Sprite sprite;
        private string name;
        private string sfxOverride;
        private Action callback;
        private bool completed;
        /// <summary>
        /// Next queued presentation; each new request is appended to the end of this chain.
        /// </summary>
        private ShowingItemState next;
        private readonly string extraMessage;


        public ShowingItemState(Sprite sprite, string name, Action callback, string sfxOverride, string extraMessage)
        {
            this.sprite = sprite;
            this.name = name;
            this.sfxOverride = sfxOverride;
            this.extraMessage = extraMessage;
            this.callback = callback;
        }

        protected override void Begin()
        {
            base.Begin();

            Context.Body.idTrigger.Register("item-collect-keyframe", OnKeyframe);
        
            configs.itemImage.sprite = sprite;
            configs.itemImage.SetNativeSize();
            Body.animator.Play("show-item");
        }

        protected override void End()
        {
            base.End();
            // If the state ends before the presentation completes, an error is logged and the
            // callback is still invoked.
            if (!completed)
            {
                Debug.LogError("Item Collect Animation was canceled");
                callback.Invoke();
            }

            Context.Body.idTrigger.Remove("item-collect-keyframe", OnKeyframe);
        }

        public override void OnItemAnimationRequest(Sprite sprite, string name, Action callback, string sfxOverride, string extraMessage)
        {
            if (next == null)
                next = new ShowingItemState(sprite, name, callback, sfxOverride, extraMessage);
            else
                next.OnItemAnimationRequest(sprite, name, callback, sfxOverride, extraMessage);
        }

        private void OnKeyframe()
        {
            // A null or empty override falls back to the default sound.
            SFXHelper.PlaySound(string.IsNullOrEmpty(sfxOverride) ? configs.defaultSfx : sfxOverride);
            var notification = MonoSingleton<NotificationManager>.Instance;
            LocalizedString localizedName = new LocalizedString("GameStrings", "notification_itemPickup") { Arguments = new object[] { name }};
            // The extra message is queued only after the pickup notification closes, so the two
            // appear one after the other.
            notification.AddTextNotification(localizedName.GetLocalizedString(), () =>
            {
                if (string.IsNullOrEmpty(extraMessage))
                    ConcludeItemShow();
                else
                {
                    notification.AddTextNotification(extraMessage, ConcludeItemShow);
                }
            });
        }

        private void ConcludeItemShow()
        {
            completed = true;
            Context.Body.animator.Play("show-item-end");
            Wait.ForSecondsThenDo(0.5f, () =>
            {
                Context.Body.animator.Play("idle");
                Context.Body.inputRunner.ClearBuffer();
                // Returns to normal play or moves straight to the next queued item; the callback
                // runs after that transition.
                if (next == null) ResetState();
                else ExitTo(next);
                callback.Invoke();
            });            
        }
    }
}
