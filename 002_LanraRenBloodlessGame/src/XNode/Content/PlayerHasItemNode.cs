/*
 * Boolean graph condition that is true when the player holds at least one of the item.
 */
using LanraRen.Common.ItemSystem;
using LanraRen.Common.Xnode;
using XNode;

namespace LanraRen.BloodlessGame.XNode.Content
{
  public class PlayerHasItemNode : BooleanNode
  {
    public InventoryItemBase item;

    public override bool GetValue() => BloodlessUtils.GetCount(this.item) > 0;
  }
}
