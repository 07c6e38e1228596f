/*
 * Shows modal text popups one at a time, short floating texts that follow a transform, and
 * item-collection feedback. AddTextNotification shows a popup at once when none is up, or queues
 * it. Dismissing a popup releases the time freeze, then NotificationFinished shows the next queued
 * text before running the finished popup's callback. Item notifications use the item's collect
 * mode to pick a full receive animation on the player, the pickup display, or nothing. OnAwake
 * looks up the canvas, time controller, player and pickup display once, and the other methods rely
 * on it having run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.BloodlessGame.UI;
using LanraRen.Common.Dialogue;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.UI;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using LanraRen.TimeManipulation;
using DG.Tweening;
using LanraRen.Basics;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;

namespace LanraRen.BloodlessGame.Notifications
{
    public class NotificationManager : ConfigurableSingleton<NotificationManager, NotificationSettings>
    {
        /// <summary>
        /// Pending text notifications, shown in first-in-first-out order as each earlier popup is
        /// dismissed.
        /// </summary>
        private Queue<TextNotification> next;
        /// <summary>
        /// The popup now on screen. Null means none is showing, and that is what lets
        /// AddTextNotification show a new one at once instead of queuing it.
        /// </summary>
        private TextNotification current;

        private Canvas canvas;
        private TimeManipulationController timeManager;

        private PlayerCharacter player;

        // Cache
        private ItemPickupDisplay pickupDisplay;

        protected override Mode InstanceMode => Mode.SceneScoped;

        protected override void OnAwake()
        {
            next = new Queue<TextNotification>();
            canvas =
                MonoSingleton<GlobalCanvasManager>.Instance.GetById(
                    CanvasIds.System
                );
            timeManager = MonoSingleton<TimeManipulationController>.Instance;

            player = MonoScene.Current.GetSceneComponent<PlayerCharacter>();

            pickupDisplay =
                MonoScene.Current.GetSceneComponent<ItemPickupDisplay>();
        }

        /// <summary>
        /// Example: while one popup is up, two more calls both go into the queue, and they appear
        /// in call order as each earlier popup is dismissed.
        /// </summary>
        public void AddTextNotification(string text, Action callback = null)
        {
            TextNotification notification = new TextNotification(text, callback);
            if (current != null)
            {
                next.Enqueue(notification);
                return;
            }

            Show(notification);
        }

        /// <summary>
        /// Floating texts are never queued. Each call spawns its own box on the system canvas and
        /// shows it for config.floatingTextDuration (2 by default). The prefab is expected to carry
        /// a UIFollowObject that tracks target. The callback runs when the box raises
        /// onHideDialogueBox.
        /// </summary>
        public void AddFloatingText(string text, Transform target, Action callback = null)
        {
            SimpleTextBox box = SpawnFloatingText();
            box.ShowTextForTime(text, config.floatingTextDuration);
            box.onHideDialogueBox.AddListener(
                () => callback?.Invoke());
            box.GetComponent<UIFollowObject>().target = target;
            
        }
        
        /// <summary>
        /// forceFullAnimation replaces item.collectMode with PlayAnimation. On the pickup and
        /// DoNotShow paths the callback is invoked here. On the animation paths it is handed to the
        /// player's receive animation. Collect modes not listed throw.
        /// </summary>
        public void RunItemNotification(InventoryItemBase item, Action callback, bool forceFullAnimation = false, Sprite spriteOverride = null)
        {
            var inventory = BloodlessUtils.GetInventory(item);
            switch (forceFullAnimation ? InventoryItemBase.CollectMode.PlayAnimation : item.collectMode)
            {
                case InventoryItemBase.CollectMode.PlayAnimation:
                    RunFullItemAnimation(item, callback, spriteOverride);
                    break;
                case InventoryItemBase.CollectMode.PlayAnimationIfNotCollected:
                    // Items collected before, or picked up during combat, get only the pickup
                    // display. This keeps the full animation for the first collection outside
                    // combat.
                    if (inventory.WasEverCollected(item) || player.impl.IsInCombat)
                    {
                        RunPickupNotification(item, callback);
                        break;
                    }

                    // Register first to avoid showing "Also you can now lick your elbow" twice.
                    inventory.RegisterKnown(item);
                    RunFullItemAnimation(item, callback, spriteOverride);
                    break;
                case InventoryItemBase.CollectMode.ShowPickupNotification:
                    RunPickupNotification(item, callback);
                    break;
                case InventoryItemBase.CollectMode.DoNotShow:
                    callback.Invoke();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The callback runs right after ShowItem is called and does not wait for the display to
        /// finish.
        /// </summary>
        public void RunPickupNotification(InventoryItemBase item, Action callback)
        {
            pickupDisplay.ShowItem(item);
            callback.Invoke();
        }

        /// <summary>
        /// Both strings come from the "ItemInfo" table under localizationId plus a suffix; for
        /// example, localizationId "sword" reads "sword_displayName". extraText stays empty unless
        /// extraCollectMessage is non-empty, and even then the localized entry is shown, not that
        /// field's text.
        /// </summary>
        private void RunFullItemAnimation(InventoryItemBase item, Action callback, Sprite spriteOverride)
        {
            string name = new LocalizedString("ItemInfo", item.localizationId + "_displayName").GetLocalizedString(); 
            var extraText = "";
            if (!string.IsNullOrEmpty(item.extraCollectMessage))
            {
                extraText = new LocalizedString("ItemInfo", item.localizationId + "_extraCollectMessage").GetLocalizedString();
            }

            // A non-null spriteOverride replaces the item's own sprite in the animation.
            var spriteReplaced = spriteOverride == null ? item.sprite : spriteOverride;
            player.impl.ShowReceiveItemAnimation(spriteReplaced, name, callback, item.collectSfxOverride, extraText);
        }

        /// <summary>
        /// With freezeTime on, each shown popup adds one freeze, and OnNotificationBoxDismissed
        /// removes it. The count stays balanced as long as each box calls back once.
        /// </summary>
        private void Show(TextNotification notification)
        {
            current = notification;
            SpawnNotification().Setup(notification.text, OnNotificationBoxDismissed);
            if (config.freezeTime)
            {
                timeManager.AddFreeze();
            }

        }

        private void OnNotificationBoxDismissed()
        {
            if (config.freezeTime)
            {
                timeManager.RemoveFreeze();
            }
            NotificationFinished();
        }

        /// <summary>
        /// The callback is captured before current is cleared. The next queued popup is shown
        /// before it runs. So if the queue was empty, a callback that adds a notification shows it
        /// at once; otherwise the new one is queued.
        /// </summary>
        private void NotificationFinished()
        {
            var callback = current.callback;
            current = null;
            if (next.Any())
            {
                Show(next.Dequeue());
            }

            callback?.Invoke();
        }
        

        private NotificationBox SpawnNotification()
        {
            return Instantiate(config.popup, canvas.transform);
        }
        private SimpleTextBox SpawnFloatingText()
        {
            return Instantiate(config.floatingText, canvas.transform);
        }

        /// <summary>
        /// Pairs a popup's text with the action to run once it is dismissed.
        /// </summary>
        private class TextNotification
        {
            public string text;
            public Action callback;

            public TextNotification(string text, Action callback)
            {
                this.text = text;
                this.callback = callback;
            }
        }
    }

    /// <summary>
    /// Settings asset. popup and floatingText are prefabs instantiated under the system canvas, and
    /// freezeTime decides whether popups freeze time while shown.
    /// </summary>
    [CreateAssetMenu(menuName = "Common/Settings/Notifications")]
    public class NotificationSettings : ScriptableObject
    {
        public NotificationBox popup;
        public SimpleTextBox floatingText;

        public bool freezeTime;
        public float floatingTextDuration = 2;
    }
}
