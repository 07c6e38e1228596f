/*
 * Abstract item asset with a persistent id that supplies display text, sprites, a sound override
 * and collect-mode settings, and exposes them through INotifiableItem and IDisplayableItem.
 * Subclasses name their inventory and may override the acquire, spend and cleanup hooks, which do
 * nothing in this base class.
 */
using System;
using FMODUnity;
using LanraRen.Common.Ids;
using LanraRen.Common.UI;
using TMPro;
using UnityEngine;

namespace LanraRen.Common.ItemSystem
{
	public abstract class InventoryItemBase : ScriptableObjectWithGUID, INotifiableItem, IDisplayableItem
	{

		public enum CollectMode
		{
			FullAnimation,
			Regular,
			Notification,
			None,
			// Other names the game code uses for the same four modes; serialized values are
			// unchanged.
			PlayAnimation = FullAnimation,
			PlayAnimationIfNotCollected = Regular,
			ShowPickupNotification = Notification,
			DoNotShow = None,
			OnlyIfNew = Regular,
			Always = Notification,
			Default = Regular,
			Automatically = Regular,
			Instant = Notification,
			PickUp = Notification,
			JustSprite = Notification,
			NoSprite = None
		}

		public string localizationId;

		public string displayName;

		[TextArea]
		public string description;

		public Sprite sprite;
		public Sprite roguelikeGlobeSprite;
		/// <summary>
		/// An empty inventory id makes InventorySet return its default inventory.
		/// </summary>
		public const string DefaultInventoryID = "";

		[EventRef]
		public string collectSfxOverride = null;

		[TextArea]
		public string extraCollectMessage;

		public abstract string InventoryID { get; }

		public virtual CollectMode collectMode => CollectMode.Regular;

		public virtual bool ShowAfterConsumed => false;

		Sprite INotifiableItem.icon => sprite;

		public virtual void OnAcquired(int amount)
		{
		}

		public virtual void OnCleanup(int amount)
		{
		}

		public virtual void OnSpent(int amount)
		{
		}
		
		/// <summary>
		/// Key-based lookup in which "item" returns the asset itself; SlotWardrobeBase.CastItemObj
		/// uses this to recover the item from a displayable. Unknown keys return null.
		/// </summary>
		public virtual object GetData(string id)
		{
			switch (id)
			{
				case "name":
					return displayName;
				case "inventory":
					return InventoryID;
				case "item":
					return this;
				default:
					return null;
			}
		}

		protected virtual bool isUISelectable => true;

		protected virtual bool isDummy => false;

		string IDisplayableItem.Name => displayName;

		/// <summary>
		/// The description is split on double hyphens into separate strings, so "A--B" gives two
		/// entries.
		/// </summary>
		string[] IDisplayableItem.Description => description.Split("--");

		string IDisplayableItem.LocalizationId => localizationId;

		Sprite IDisplayableItem.Icon => sprite;

		bool IDisplayableItem.IsSelectable => isUISelectable;
	}
}
