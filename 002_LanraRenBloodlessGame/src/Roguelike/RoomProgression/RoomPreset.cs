/*
 * Static description of a room: its type, its encounter type, and tags copied into the run's Tags
 * when the room is entered.
 */
using System;
using UnityEngine;


namespace LanraRen.BloodlessGame.Roguelike.RoomProgression
{
  [Serializable]
    public class RoomPreset
    {
        public enum RoomType
        {
            /// <summary>
            /// Values are explicit and not in declaration order, so they must stay as set.
            /// </summary>
            Combat = 0,
            Reward = 1,
            Boss = 3,
            FinalBoss = 2,
            Challenge = 4,
        }

        public RoomType roomType;
        public EncounterType encounterType;
        public string[] tags;

        /// <summary>
        /// True for every room type except Reward.
        /// </summary>
        bool HasCombat => roomType is RoomType.Combat or RoomType.Challenge or RoomType.Boss or RoomType.FinalBoss;
    }
}
