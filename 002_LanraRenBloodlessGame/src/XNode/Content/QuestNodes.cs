/*
 * Boolean graph conditions that query the game state's quest runner. One checks whether a quest
 * asset is complete. The other checks whether a quest step is complete or active, depending on its
 * mode.
 */
using LanraRen.Basics;
using LanraRen.Common.Quests;
using LanraRen.Common.Xnode;
using XNode;

namespace LanraRen.BloodlessGame.XNode.Content
{
  public class QuestCompleteCheckNode : BooleanNode
  {
    public QuestAsset questAsset;

    public override bool GetValue()
    {
      return MonoSingleton<BloodlessGameStateManager>.Instance.QuestRunner.IsQuestComplete(this.questAsset);
    }
  }

  public class QuestStepCheckNode : BooleanNode
  {
    public QuestStepNode questStep;
    public QuestStepCheckNode.Check mode;

    public override bool GetValue()
    {
      switch (this.mode)
      {
        case QuestStepCheckNode.Check.Complete:
          return MonoSingleton<BloodlessGameStateManager>.Instance.QuestRunner.IsQuestStepComplete(this.questStep);
        case QuestStepCheckNode.Check.Active:
          return MonoSingleton<BloodlessGameStateManager>.Instance.QuestRunner.IsQuestStepActive(this.questStep);
        default:
          // A mode value outside the two enum members throws instead of returning false.
          throw new System.IndexOutOfRangeException();
      }
    }

    public enum Check
    {
      Complete,
      Active,
    }
  }
}
