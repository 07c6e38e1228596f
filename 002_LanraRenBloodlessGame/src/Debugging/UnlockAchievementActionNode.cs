/*
 * Unlocks each listed achievement node through the game state's quest runner, in array order.
 */
using LanraRen.Basics;
using LanraRen.Common.Quests.Achievements;
using LanraRen.Common.UI;

namespace LanraRen.BloodlessGame.Debugging
{
    public class UnlockAchievementActionNode : ActionButtonActionNodeBase
    {
        public AchievementNode[] nodes;

        public override void Fire()
        {
            foreach (var node in nodes)
                BloodlessGameStateManager.Instance.QuestRunner.UnlockAchievement(node);
        }
    }
}
