/*
 * Mirrors held keys into dialogue boolean variables. BeginTracking needs the dialogue singleton
 * and the "keys" inventory to exist. It subscribes to count changes and then pushes the current
 * count of every KeyItem already listed, so both earlier and later changes reach dialogue.
 */
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.Common.Dialogue;
using LanraRen.Common.ItemSystem;
using LanraRen.Basics;

using System.Linq;

namespace LanraRen.BloodlessGame
{
	public class BloodlessDialogueKeysUpdater
	{
		private readonly BloodlessGameStateManager gameStateManager;
		private Inventory keyInventory;
		private DialogueManager dialogueManager;

		public BloodlessDialogueKeysUpdater(BloodlessGameStateManager bloodlessGameStateManager)
		{
			gameStateManager = bloodlessGameStateManager;
		}

		public void BeginTracking()
		{
			dialogueManager = MonoSingleton<DialogueManager>.Instance;

			keyInventory = gameStateManager.InventorySet.GetInventory("keys");
			keyInventory.ItemAmountChanged += OnKeyChangedEvent;
			foreach (var key in keyInventory.AllItems.OfType<KeyItem>())
				RefreshKeyVariable(key, keyInventory.GetItemCount(key));
		}

		private void OnKeyChangedEvent(InventoryEventArgs args)
		{
			// Items in the keys inventory that are not KeyItems are ignored.
			if (args.item is KeyItem key)
				RefreshKeyVariable(key, args.finalBalance);
		}

		private void RefreshKeyVariable(KeyItem key, int count)
		{
			// A key with a null or empty dialogue id gets no variable and is skipped. A count of 0
			// sets the variable to false, and 1 or more sets it to true.
			if (!string.IsNullOrEmpty(key.dialogueId))
				dialogueManager.SetBoolVariable(key.dialogueId, count > 0);
		}
	}
}
