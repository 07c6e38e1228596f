/*
 * Two serializable IConditionCheck conditions on the roguelike runner's challenge state: one
 * checks an index range and the other checks which tiers are active.
 */
using System;
using LanraRen.Common.Utils;

namespace LanraRen.BloodlessGame
{
    [Serializable]
    public class ChallengeLevelRangeCondition : IConditionCheck
    {
        public int min = -1;
        public int max = 1;
        public bool Perform()
        {
            var index = RoguelikeRunner.Instance.ChallengesStatus.ActiveChallengeIndex;
            // Both bounds are inclusive, so the defaults of -1 and 1 pass for the indices -1, 0
            // and 1.
            return index >= min && index <= max;
        }
    }
    
    [Serializable]
    public class ChallengeRangeCondition : IConditionCheck
    {
        public RoguelikeChallengeTier min;
        public RoguelikeChallengeTier max;
            
        public bool Perform()
        {
            var status = RoguelikeRunner.Instance.ChallengesStatus;
            // Passes when tier min is active and tier max is not.
            return status.IsChallengeActive(min) && !status.IsChallengeActive(max);
        }
    }
}
