/*
 * Creatable asset mapping item ids to inventory items; saved ids are resolved through it on load.
 */
using LanraRen.Common.Ids;
using UnityEngine;

namespace LanraRen.Common.ItemSystem
{
	[CreateAssetMenu(menuName = "Common/Items/Item Refs")]
	public class InventoryItemRefs : GUIDAssetDatabase<InventoryItemBase>
	{
	}
}
