/*
 * Tracks which challenge tier is selected for the next run and the highest tier ever defeated.
 * Both are mirrored into blackboard variables from the config, and the state is handed to and from
 * the save system. Tiers stack: selecting index n activates tiers 0 through n, plus the base
 * challenge, when a run is prepared. Index -1 means no challenges, and a tier becomes selectable
 * once the tier below it has been defeated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JammerTools.Common;
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame
{
    public class RoguelikeChallengesStatus
    {
        [Serializable] public class State
        {
            public int activeTier = NoChallengesTier;
            /// <summary>
            /// -2 means not even the no-challenge level has been won. MaxAvailableTier then starts
            /// at -1, so only "no challenges" can be selected.
            /// </summary>
            public int maxDefeatedTier = -2;
        }
        
        public const int NoChallengesTier = -1;
        private readonly RoguelikeChallengesConfig config;
        private State state;

        public RoguelikeChallengeTier BaseChallengeAsset => config.baseChallenge;

        public RoguelikeChallengeTier TopActiveChallenge
        {
            get {
                if (!HasActiveChallenges)
                    return null;

                return config.tiers[state.activeTier];
            }
        }
        
        public IEnumerable<RoguelikeChallengeTier> ActiveChallenges => GetTiersForIndex(ActiveChallengeIndex);

        public RoguelikeChallengesStatus(RoguelikeChallengesConfig config)
        {
            this.config = config;
            state = new State();
            // Pushes the fresh state's values so the blackboard variables match it before any save
            // is loaded.
            RefreshVariables();
        }

        void RefreshVariables()
        {
            config.MaxDefeatedChallengeVar.Value = state.maxDefeatedTier;
            config.ActiveChallengeVar.Value = state.activeTier;
        }

        public bool HasActiveChallenges => state.activeTier >= 0;
        public int ActiveChallengeIndex => state.activeTier;
        public int MaxDefeatedTier => state.maxDefeatedTier;
        /// <summary>
        /// The tier after the highest one defeated, capped at the last tier. With 4 tiers, a record
        /// of 1 gives 2, and a record of 3 stays at 3.
        /// </summary>
        public int MaxAvailableTier => Mathf.Min(MaxDefeatedTier + 1, MaxTier);
        /// <summary>
        /// For example, a MaxAvailableTier of 2 gives 4 choices: -1, 0, 1 and 2.
        /// </summary>
        public int AvailableTiersCount => MaxAvailableTier + 2; // extra +1 for -1 being a valid index
        public int MaxTier => config.tiers.Count - 1;
        /// <summary>
        /// True when the selected tier has not been beaten yet. The run result reads it before
        /// OnVictory raises the record.
        /// </summary>
        public bool AttemptingNewTopChallenge => ActiveChallengeIndex > MaxDefeatedTier;
        public int TiersCount => config.tiers.Count;
        public bool IsChallengeActive(RoguelikeChallengeTier tier) => ActiveChallenges.Contains(tier);
        
        public bool TrySetActiveChallengeIndex(int index)
        {
            // Rejects indices below -1 and tiers not yet unlocked; a rejected call leaves the
            // state and the variables unchanged.
            if (index < NoChallengesTier || index > MaxAvailableTier)
                return false;

            state.activeTier = index;
            config.ActiveChallengeVar.Value = state.activeTier;
            
            return true;
        }

        public void OnRunPrepare()
        {
            // The base challenge is activated on every run, even with no tier selected; tiers 0
            // through activeTier follow in list order.
            config.baseChallenge.Activate();
            foreach (var challenge in ActiveChallenges)
            {
                challenge.Activate();
            }
        }

        public void UnlockAllChallenges()
        {
            state.maxDefeatedTier = MaxTier;
            config.MaxDefeatedChallengeVar.Value = state.maxDefeatedTier;
        }

        public void OnVictory()
        {
            // Only raises the record, so winning a lower tier again leaves it unchanged. With no
            // challenges (-1) and a record of -2, a win sets the record to -1, which unlocks tier
            // 0.
            if (ActiveChallengeIndex > MaxDefeatedTier)
            {
                state.maxDefeatedTier = ActiveChallengeIndex;
                config.MaxDefeatedChallengeVar.Value = state.maxDefeatedTier;
            }
        }

        IEnumerable<RoguelikeChallengeTier> GetTiersForIndex(int index)
        {
            // Take(index + 1) yields nothing for -1 and every tier for an index past the end.
            return config.tiers.Take(index + 1);
        }
        
        // Loads from save
        public void LoadSaveData(State saveData)
        {
            // Keeps the passed object itself, so later changes are written into that same save
            // object.
            state = saveData;
            RefreshVariables();
        }

        /// <summary>
        /// Returns the live state object, not a copy.
        /// </summary>
        public State GetSaveData() => state;
    }
}
