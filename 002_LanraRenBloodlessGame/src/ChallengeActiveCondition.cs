/*
 * Passes when the run's challenge status for the chosen tier matches the active flag.
 */
using System;
using LanraRen.Common.Utils;

namespace LanraRen.BloodlessGame
{
    [Serializable]
    public class ChallengeActiveCondition : IConditionCheck
    {
        public RoguelikeChallengeTier tier = default;
        public bool active = true;
        private bool Invert => !active;
        public bool Perform()
        {
            // XOR flips the status when active is false, so an inactive tier then passes.
            return Invert ^ RoguelikeRunner.Instance.ChallengesStatus.IsChallengeActive(tier);
        }
    }
}
