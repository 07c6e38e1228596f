using System;
using System.Collections.Generic;
using System.Linq;
using LanraRen.BloodlessGame.Arena;
using LanraRen.BloodlessGame.Shops;
using LanraRen.Common.UI;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
    /// <summary>
    /// Arena state of the game: how often each fight was beaten (saved), the fight being run and
    /// the fight marked for a retry after a loss (both kept for the session only).
    /// </summary>
    public class ArenaProgress
    {
        [Serializable]
        public class Setup
        {
            /// <summary>
            /// Every arena fight of the game, in the order the arena panel lists them.
            /// </summary>
            public ArenaFightAsset[] fights;
        }

        /// <summary>
        /// Times each fight was beaten, keyed by the fight asset's GUID.
        /// </summary>
        [Serializable]
        public class SaveData
        {
            public Dictionary<string, int> beatCounts;
        }

        /// <summary>
        /// One fight of the arena as the UI shows it; display data comes from the asset, plus
        /// "arena-fight" (this fight) and "asset" (the asset).
        /// </summary>
        public class ArenaFight : IArenaFight, IDisplayableItem
        {
            private readonly ArenaProgress progress;

            public ArenaFight(ArenaProgress progress, ArenaFightAsset asset)
            {
                this.progress = progress;
                Asset = asset;
            }

            public ArenaFightAsset Asset { get; }

            /// <summary>
            /// A fight is unlocked once the player owns its idol.
            /// </summary>
            public bool IsUnlocked() => Asset.requiredIdol.GetCount() > 0;

            /// <summary>
            /// True once the fight has been beaten at least once.
            /// </summary>
            public bool IsCompletedAny() => progress.GetBeatCount(Asset) > 0;

            public string Name => Asset.Name;
            public string[] Description => Asset.Description;
            public string LocalizationId => Asset.LocalizationId;
            public Sprite Icon => Asset.Icon;
            public bool IsSelectable => Asset.IsSelectable;

            public object GetData(string id)
            {
                switch (id)
                {
                    case "arena-fight":
                        return this;
                    case "asset":
                        return Asset;
                    default:
                        return Asset.GetData(id);
                }
            }
        }

        private readonly List<ArenaFight> fights = new List<ArenaFight>();
        private Dictionary<string, int> beatCounts = new Dictionary<string, int>();

        public ArenaProgress(Setup setup)
        {
            foreach (var asset in setup.fights ?? Array.Empty<ArenaFightAsset>())
                GetFightByAsset(asset);
        }

        /// <summary>
        /// The fight being run; null outside an arena fight.
        /// </summary>
        public ArenaFight ActiveFight { get; private set; }

        /// <summary>
        /// The last fight lost, which the arena panel focuses and the retry trigger starts again;
        /// cleared when that fight is beaten or the panel closes.
        /// </summary>
        public IArenaFight RetryMarkedFight { get; private set; }

        public IEnumerable<ArenaFight> GetAllFights() => fights;

        /// <summary>
        /// A fight not in the setup is added on first request, so every asset has one fight.
        /// </summary>
        public ArenaFight GetFightByAsset(ArenaFightAsset asset)
        {
            var fight = fights.FirstOrDefault(f => f.Asset == asset);
            if (fight == null)
            {
                fight = new ArenaFight(this, asset);
                fights.Add(fight);
            }
            return fight;
        }

        public void OnArenaFightStarted(IArenaFight fight)
        {
            ActiveFight = GetFightByAsset(fight.Asset);
            Debug.Log($"Arena fight started: {fight.Asset.name}");
        }

        /// <summary>
        /// Counts the win; the first win of a fight pays its reward.
        /// </summary>
        public void OnArenaFightBeat()
        {
            var fight = ActiveFight;
            ActiveFight = null;
            if (fight == null)
                return;

            if (RetryMarkedFight?.Asset == fight.Asset)
                RetryMarkedFight = null;

            var firstWin = !fight.IsCompletedAny();
            beatCounts[KeyOf(fight.Asset)] = GetBeatCount(fight.Asset) + 1;

            if (firstWin && fight.Asset.rewardCurrency != null && fight.Asset.rewardAmount > 0)
                BloodlessEconomy.Instance.walletTable[fight.Asset.rewardCurrency].Gain(fight.Asset.rewardAmount);
        }

        /// <summary>
        /// Ends the fight and marks it for retry.
        /// </summary>
        public void OnArenaFightLost()
        {
            RetryMarkedFight = ActiveFight;
            ActiveFight = null;
        }

        /// <summary>
        /// The arena scene was left without a result.
        /// </summary>
        public void OnArenaFightCanceled()
        {
            ActiveFight = null;
        }

        public void OnArenaPanelClosed()
        {
            RetryMarkedFight = null;
        }

        public SaveData GetSaveData() => new SaveData
        {
            beatCounts = new Dictionary<string, int>(beatCounts)
        };

        /// <summary>
        /// Replaces the saved counts; a null table loads as no fight beaten.
        /// </summary>
        public void LoadSaveData(SaveData saveData)
        {
            beatCounts = saveData.beatCounts != null
                ? new Dictionary<string, int>(saveData.beatCounts)
                : new Dictionary<string, int>();
        }

        private int GetBeatCount(ArenaFightAsset asset) =>
            beatCounts.TryGetValue(KeyOf(asset), out var count) ? count : 0;

        /// <summary>
        /// The asset GUID, or its name while the asset has no GUID yet.
        /// </summary>
        private static string KeyOf(ArenaFightAsset asset) =>
            string.IsNullOrEmpty(asset.GUID) ? asset.name : asset.GUID;
    }
}
