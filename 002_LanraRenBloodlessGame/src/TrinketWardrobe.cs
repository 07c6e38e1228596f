/*
 * Trinket wardrobe whose equip and unequip overrides switch each trinket's effect on and off
 * through the EffectRunner, starting with the configured slot count. It listens for inventory
 * pickups to keep two progress flags up to date.
 */
using System.Linq;
using LanraRen.Common;
using LanraRen.Common.ItemSystem;

using LanraRen.BloodlessGame.PlayerItems;

namespace LanraRen.BloodlessGame
{
	public class TrinketWardrobe : SlotCostWardrobe<TrinketItem>
	{
		private EffectRunner effectRunner;
		private GameStateConfigs.TrinketsSetup setup;

		public TrinketWardrobe(Inventory inventory, TrinketItem[] allItems, EffectRunner effectRunner, GameStateConfigs.TrinketsSetup setup)
			: base(inventory, allItems, setup.startingSlots)
		{
			this.effectRunner = effectRunner;
			this.setup = setup;

			Initialize();
		}
		
		protected override void OnEquip(TrinketItem trinket)
		{
			effectRunner.Activate(trinket.effect);
		}

		protected override void OnUnequip(TrinketItem trinket)
		{
			effectRunner.Deactivate(trinket.effect);
		}

		private void Initialize()
		{
			inventory.ItemPickedUp += OnTrinketUnlocked;
		}

		private void OnTrinketUnlocked(InventoryEventArgs args)
		{
			setup.hasTrinketFlag.ForceValueTo(true);
			// This is true only when the inventory holds as many items as the wardrobe knows, so 5
			// of 5 sets true and 3 of 5 sets false.
			setup.hasAllTrinketsFlag.ForceValueTo(inventory.AllItems.Count() == AllItems.Count());
		}
	}
}
