/*
 * Asks the game state's quest runner to clear achievements.
 */
using LanraRen.Basics;
using LanraRen.Common.UI;

namespace LanraRen.BloodlessGame.Debugging
{
    public class ClearAchievementsActionNode : ActionButtonActionNodeBase
    {
        public override void Fire() => BloodlessGameStateManager.Instance.QuestRunner._DebugClearAchievements();
    }
}
