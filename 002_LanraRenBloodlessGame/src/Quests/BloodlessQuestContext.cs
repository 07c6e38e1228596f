/*
 * Gives quest contexts the quest runner held by the game state manager singleton, looked up on
 * each call.
 */
using LanraRen.BloodlessGame.Roguelike;
using LanraRen.Common.Quests;
using LanraRen.Basics;

namespace LanraRen.BloodlessGame.Quests
{
    public class BloodlessQuestContext : QuestContextBase
    {
        public override QuestRunner GetQuestRunner()
        {
            return MonoSingleton<BloodlessGameStateManager>.Instance.QuestRunner;
        }
    }
}
