/*
 * Picks a portal pedestal's sprite and usage sound from a room's tags and type. Tags are checked
 * in order against presetsByTag, and the first match wins. With no match, reward rooms get
 * presetNoFight and all other room types get presetDefault.
 */
using System;
using LanraRen.BloodlessGame.Roguelike.RoomProgression;
using LanraRen.Common.Utils;
using FMODUnity;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike
{
    public class RoguelikePedestalPresetCalculator
    {
        private readonly Configs configs;

        public RoguelikePedestalPresetCalculator(Configs configs)
        {
            this.configs = configs;
        }

        public Preset Calculate(Room targetRoom)
        {
            return Calculate(targetRoom.preset.roomType, targetRoom.preset.tags);
        }
        
        /// <summary>
        /// Example: with tags ["a", "b"] and only "b" configured, b's preset is returned even for a
        /// reward room. Called with only a room type, roomTags is empty, so the choice rests on the
        /// type alone.
        /// </summary>
        public Preset Calculate(RoomPreset.RoomType roomType, params string[] roomTags)
        {
            foreach (var tag in roomTags)
            {
                if (configs.presetsByTag.TryGetValue(tag, out Preset preset))
                {
                    return preset;
                }
            }
            
            if (roomType == RoomPreset.RoomType.Reward)
                return configs.presetNoFight;
            
            return configs.presetDefault;
        }

        [Serializable]
        public class Configs
        {
            public Preset presetDefault;
            public Preset presetNoFight;
            public GenericDictionary<string, Preset> presetsByTag;
        }

        [Serializable]
        public class Preset
        {
            public Sprite sprite;
            /// <summary>
            /// Marked as an FMOD event reference; RoguelikePortal assigns it to its usage emitter.
            /// </summary>
            [EventRef]
            public string usageSfx;
        }
    }
}
