/*
 * Dialogue continuity node whose condition compares a roguelike challenge number with value. Mode
 * picks the number: the active challenge index or the highest defeated tier, both from
 * RoguelikeRunner's challenge status. comparison (EqualsTo by default) decides how the two are
 * compared.
 */
using LanraRen.Common.Dialogue;
using LanraRen.Common.Utils;
using XNode;

namespace LanraRen.BloodlessGame.Roguelike
{
    public class RoguelikeChallengeCheckNode : ContinuityStepNodeBase
    {
        public ComparisonEnums.IntegerComparison comparison = ComparisonEnums.IntegerComparison.EqualsTo;
        public Mode mode;
        public int value;

        public enum Mode
        {
            ActiveChallenge,
            MaxDefeatedChallenge,
        }
        
        /// <summary>
        /// path is not used; the result depends only on the runner's current state. Example:
        /// MaxDefeatedChallenge with EqualsTo and value 2 passes only when MaxDefeatedTier is 2.
        /// </summary>
        public override bool VerifyCondition(ContinuityPath path)
        {
            int challenge = GetChallenge();
            return ComparisonEnums.Evaluate(comparison, challenge, value);
        }

        private int GetChallenge()
        {
            RoguelikeChallengesStatus challengesStatus = RoguelikeRunner.Instance.ChallengesStatus;
            switch (mode)
            {
                case Mode.ActiveChallenge:
                    return challengesStatus.ActiveChallengeIndex;
                case Mode.MaxDefeatedChallenge:
                    return challengesStatus.MaxDefeatedTier;
                default:
                    // A mode outside the two handled values throws.
                    throw new System.ArgumentOutOfRangeException();
            }
        }
    }
}
