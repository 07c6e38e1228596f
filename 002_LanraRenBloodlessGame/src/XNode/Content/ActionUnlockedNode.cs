/*
 * Boolean graph condition that is true when player upgrades report the linked action set graph as
 * unlocked.
 */
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.BloodlessGame.Status;
using LanraRen.Common.Xnode;
using XNode;

namespace LanraRen.BloodlessGame.XNode.Content
{
  public class ActionUnlockedNode : BooleanNode
  {
    public PlayerActionSetGraph action;

    public override bool GetValue() => PlayerUpgrades.Instance.ActionsUnlockStatus.IsUnlocked(this.action);
  }
}
