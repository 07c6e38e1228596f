/*
 * Serializable records for the end of a run: the outcome, the last floor entered, the challenge
 * level and whether a new top challenge was cleared, plus whether the player asked to restart
 * after seeing the result.
 */
using System;

namespace LanraRen.BloodlessGame
{
    [Serializable]
    public class RoguelikeResult
    {
        public bool WasVictory;
        public int Floor;
        public int ChallengeLevel;
        public bool ClearedNewChallenge;

        public RoguelikeResult() {}
        
        public RoguelikeResult(bool wasVictory, int floor, int challengeLevel, bool clearedNewChallenge)
        {
            WasVictory = wasVictory;
            Floor = floor;
            ChallengeLevel = challengeLevel;
            ClearedNewChallenge = clearedNewChallenge;
        }
    }

    public class RoguelikeResultShownArgs
    {
        public bool RequestedRestart;

        public RoguelikeResultShownArgs(bool requestedRestart)
        {
            RequestedRestart = requestedRestart;
        }
    }
}
