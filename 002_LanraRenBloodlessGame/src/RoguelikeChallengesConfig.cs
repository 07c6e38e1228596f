/*
 * Serializable settings for roguelike challenges: the tier list, the base challenge, and
 * blackboard variables for the maximum defeated and the active challenge.
 */
using System.Collections.Generic;
using LanraRen.Blackboards;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
    [System.Serializable]
    public class RoguelikeChallengesConfig
    {
        public List<RoguelikeChallengeTier> tiers;
        public RoguelikeChallengeTier baseChallenge;
        public IntegerVariable MaxDefeatedChallengeVar;
        public IntegerVariable ActiveChallengeVar;
    }
}
