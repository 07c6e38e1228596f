/*
 * Picks the preset that applies to a challenge level, either a given one or the currently active
 * one, from a list of presets keyed by the level they start at.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JammerTools.Common;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
    [Serializable]
    public class ChallengeDependentPreset<T>
    {
        [Serializable]
        public class Entry
        {
            [Header("Entry")] 
            public int startChallengeLevel;
            public T preset;
        }

        public List<Entry> entries;

        public T FindActivePreset() => FindPresetFor(RoguelikeRunner.Instance.ChallengesStatus.ActiveChallengeIndex);
        
        /// <summary>
        /// Keeps the entries whose start level is at or below the level and takes the one with the
        /// highest start, so the list need not be sorted; with starts 0, 2 and 5, level 3 gives the
        /// entry starting at 2.
        /// </summary>
        public T FindPresetFor(int challengeLevel) => 
            entries.Where(e => e.startChallengeLevel <= challengeLevel)
                   .WithMaxValue(e => e.startChallengeLevel)
                   .preset;
    }
}
