/*
 * Debug action button node that asks the roguelike runner to unlock all challenges.
 */
using LanraRen.BloodlessGame.Roguelike;
using LanraRen.Common.UI;

namespace LanraRen.BloodlessGame._Project.Scripts.LanraRen.BloodlessGame.Roguelike.Debug
{
    public class RoguelikeChallengeUnlockActionNode : ActionButtonActionNodeBase
    {
        public override void Fire()
        {
            RoguelikeRunner.Instance.ChallengesStatus.UnlockAllChallenges();
        }
    }
}
