/*
 * A choice option for one item. Its display data comes from localization and the item asset, and
 * choosing it adds the item to the player and shows a pickup notification.
 */
using System;
using LanraRen.BakuEngine.Utils;
using LanraRen.Basics;
using LanraRen.BloodlessGame.Notifications;
using LanraRen.Common.ChoiceSelection;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.UI;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike.RoomProgression
{
    public class ItemRewardChoiceOption : IChoiceOption, IDisplayableItem
    {
        private readonly InventoryItemBase asset;
        private readonly LocalizedDisplayableItem localizedItem;
        private string[] description;

        public ItemRewardChoiceOption(InventoryItemBase asset)
        {
            this.asset = asset;

            // Localized name, description and data are resolved once here and reused by the
            // properties below.
            localizedItem = LocalizedDisplayableItem.GenerateFromDefaultTable(asset);
        }

        public string Name => localizedItem.Name;
        public string LocalizationId => localizedItem.LocalizationId;
        public string[] Description => localizedItem.Description;
        public Sprite Icon => asset.sprite;
        public bool IsSelectable => true;

        public object GetData(string id) => localizedItem.GetData(id);

        public void Apply(CallbackContext context, Action callback)
        {
            // One unit of the item is picked up before the notification is shown.
            BloodlessUtils.Pickup(asset, 1);

            MonoSingleton<NotificationManager>.Instance.RunPickupNotification(asset, () => { });
            // The caller's callback runs right after the notification is started, not when the
            // notification finishes, because the notification gets an empty callback.
            callback.Invoke();
        }
    }
}
