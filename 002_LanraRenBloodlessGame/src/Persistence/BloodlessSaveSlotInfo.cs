/*
 * Serializable summary of one save slot. It holds the slot index, whether a save exists, a Unix
 * timestamp, play time in seconds, the scene, counters, stat upgrades, ending status, game mode,
 * roguelike data and difficulty. Derived members format these for display: play time as
 * hours:minutes, the timestamp as local time in the selected locale's full date pattern, a
 * one-based slot number, and a multi-line text dump. Empty builds a slot without a save for a
 * given index and mode.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Localization.Settings;

namespace LanraRen.BloodlessGame.Persistence
{
    [Serializable]
    public struct BloodlessSaveSlotInfo
    {
        public int slotIndex;
        public bool hasSave;
        public long timestamp;
        public float playedTime;
        public string currentScene;
        public int mannen;
        public int skillPoints;
        public int statsHealth;
        public int statsStamina;
        public int statsMana;
        public EndingStatus endingStatus;
        public BloodlessGameMode gameMode;
        public BloodlessSaveRoguelikeData roguelikeData;
        public BloodlessDifficultySetting difficultySetting;

        private const int MaxRoguelikeChallengeIndex = 5;

        /// <summary>
        /// A slot counts as cleared once its ending status is anything but NotComplete. In
        /// roguelike mode it also counts once the highest defeated challenge reaches index 5.
        /// &amp;&amp; binds tighter than ||.
        /// </summary>
        public bool cleared => endingStatus != EndingStatus.NotComplete
                               || gameMode == BloodlessGameMode.Roguelike && roguelikeData.maxDefeatedChallenge >= MaxRoguelikeChallengeIndex;

        public bool IsEasyMode => difficultySetting == BloodlessDifficultySetting.Easy;

        public static BloodlessSaveSlotInfo Empty(int index, BloodlessGameMode gameMode)
        {
            return new BloodlessSaveSlotInfo { hasSave = false, slotIndex = index, gameMode = gameMode };
        }

        public string GetPlayedTimeString()
        {
            TimeSpan span = TimeSpan.FromSeconds(playedTime);
            // Hours are total hours and may pass 24. For example, 90,000 seconds is 25 hours and 0
            // minutes, shown as 25:00.
            return $"{(int)Math.Floor(span.TotalHours):00}:" + $"{(int)Mathf.Floor(span.Minutes):00}";
        }

        public string GetTimestampAsLocalString()
        {
            // Uses the culture of the currently selected locale, so the text changes when the
            // language does.
            CultureInfo culture = LocalizationSettings.SelectedLocale.Identifier.CultureInfo;
            return DateTimeOffset.FromUnixTimeSeconds(timestamp).ToLocalTime()
                .ToString(culture.DateTimeFormat.FullDateTimePattern, culture);
        }

        public string PlayedTimeText => GetPlayedTimeString();

        public string TimeStampText => GetTimestampAsLocalString();

        /// <summary>
        /// slotIndex is zero-based, so slot 0 is shown as 1.
        /// </summary>
        public int SlotNumber => slotIndex + 1;

        public string StringifySlotInfo(bool includeLocation = true)
        {
            string result = "";
            result = result + "Save date: " + GetTimestampAsLocalString() + "\n";
            result = result + "Time played: " + GetPlayedTimeString() + "\n";
            if (includeLocation)
            {
                result = result + "Location: " + currentScene + "\n";
            }
            result += $"Mannen: {mannen}\n";
            result += $"Skill points: {skillPoints}\n";
            result += $"Health upgrades: {statsHealth}\n";
            result += $"Stamina upgrades: {statsStamina}\n";
            result += $"Mana upgrades: {statsMana}\n";
            return result;
        }

        /// <summary>
        /// Both Complete and Notified count as an ending. Notified is what PersistenceManager sets
        /// once an ending message is marked read.
        /// </summary>
        public enum EndingStatus
        {
            NotComplete = 0,
            Complete = 1,
            Notified = 2,
        }
    }
}
