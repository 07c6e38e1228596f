/*
 * Extension helpers that find an item's inventory through the game state singleton, so they only
 * work once that singleton exists.
 */
using LanraRen.Basics;
using LanraRen.BloodlessGame.UI;
using LanraRen.Common.ItemSystem;
using LanraRen.GameStructure;

using System;

namespace LanraRen.BloodlessGame
{
	public static class BloodlessUtils
	{
		public static int GetCount(this InventoryItemBase item)
		{
			return item.GetInventory().GetItemCount(item);
		}

		public static Inventory GetInventory(this InventoryItemBase item)
		{
			return MonoSingleton<BloodlessGameStateManager>.Instance.InventorySet.GetInventoryFor(item);
		}

		/// <summary>
		/// Always gives true, OnlyIfNew gives whatever WasEverCollected reports for the item, and
		/// any other mode gives false.
		/// </summary>
		public static bool WillTriggerPickupNotification(this InventoryItemBase item)
		{
			switch (item.collectMode)
			{
				case InventoryItemBase.CollectMode.OnlyIfNew:
					return item.GetInventory().WasEverCollected(item);
				case InventoryItemBase.CollectMode.Always:
					return true;
				default:
					return false;
			}
		}
		
		public static void Pickup(this InventoryItemBase item, int amount = 1)
		{
			item.GetInventory().Add(item, amount);
		}

		/// <summary>
		/// Adds exactly one item when the count is 0 or below and does nothing otherwise, so the
		/// item ends with a count of at least 1.
		/// </summary>
		public static void Unlock(this InventoryItemBase item, int amount = 1)
		{
			var inventory = item.GetInventory();
			if (inventory.GetItemCount(item) <= 0)
				inventory.Add(item, 1);
		}

		public static void DoDefaultFadeoutTransition(Action callback)
		{
			MonoScene.Current.GetSceneComponent<PlayerCharacter>().AddDisableControlCondition();
			MonoSingleton<FadeOutOverlay>.Instance.FadeShow(callback);
		}
	}
}
