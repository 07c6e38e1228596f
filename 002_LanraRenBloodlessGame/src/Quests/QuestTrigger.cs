/*
 * Quest trigger that reaches the quest runner through the game state manager singleton.
 */
using LanraRen.Common.Quests;
using LanraRen.Basics;

namespace LanraRen.BloodlessGame.Quests
{
    public class QuestTrigger : QuestTriggerBase
    {
        protected override QuestRunner GetQuestRunner()
        {
            return MonoSingleton<BloodlessGameStateManager>.Instance.QuestRunner;
        }
    }
}
