/*
 * Inventory item asset, created from the Bloodless/Items/Special Attack menu, that holds a special
 * attack action. It belongs to the specials inventory and is collected automatically.
 */
using LanraRen.Common.ItemSystem;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	[CreateAssetMenu(menuName = "Bloodless/Items/Special Attack")]
	public class SpecialAttackItem : InventoryItemBase
	{
		public SpecialAttackActionNode action;

		public override string InventoryID => "specials";
		public override InventoryItemBase.CollectMode collectMode => InventoryItemBase.CollectMode.Automatically;
	}
}
