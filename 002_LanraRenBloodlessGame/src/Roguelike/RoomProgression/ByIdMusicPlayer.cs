/*
 * ByIdMusicPlayer turns inspector-set id entries into a lookup of FMOD event paths and points a
 * MusicEventEmitter at the chosen event, starting it only on request. EncounterMusicSetupRoomMod
 * is a room modifier that, during room setup, picks the music on the scene's combat music player
 * from the room's encounter type.
 */
using System;
using System.Linq;
using NPBehave;
using LanraRen.BloodlessGame.Audio;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike.RoomProgression
{
    public class ByIdMusicPlayer : MonoBehaviour
    {
        public Entry[] entries;
        public MusicEventEmitter emitter;
        
        private System.Collections.Generic.Dictionary<string, string> eventsDict;
        void Awake()
        {
            // Built in Awake, so lookups before Awake hit a null dictionary. Duplicate or null ids
            // make ToDictionary throw.
            eventsDict = entries.ToDictionary(e => e.id, e => e.musicEvent);
        }

        public void PlayById(string id)
        {
            SetMusicById(id, true);
        }

        /// <summary>
        /// An unknown id only logs an error, and the emitter keeps its previous event.
        /// </summary>
        public void SetMusicById(string id, bool playNow = false)
        {
            if (eventsDict.TryGetValue(id, out var e))
            {
                SetMusicByEvent(e, playNow);
            }
            else
            {
                Debug.LogError($"Missing Music Event with Id {id}");
            }
        }

        /// <summary>
        /// With playNow false the event is only assigned, and starting it is left to a later Play
        /// on the emitter.
        /// </summary>
        public void SetMusicByEvent(string eventId, bool playNow = false)
        {
            emitter.Event = eventId;
            if (playNow)
            {
                emitter.Play();
            }
        }

        [Serializable]
        public class Entry
        {
            public string id;
            [FMODUnity.EventRef]
            public string musicEvent;
        }
    }

    public class EncounterMusicSetupRoomMod : IRoomModifier
    {
        private readonly EncounterType encounterType;
        private readonly string regularCombatEvent;

        public EncounterMusicSetupRoomMod(EncounterType encounterType, string regularCombatEvent)
        {
            this.encounterType = encounterType;
            this.regularCombatEvent = regularCombatEvent;
        }

        public void SetupRoom(IngameScene context)
        {
            var byIdPlayer = context.GetSceneRefs<RoguelikeCombatSceneRefs>().CombatMusicPlayer;
            // Combats rooms with a non-empty regular event use that event path directly. Any other
            // case looks up the enum name as an id, so Combats with no event looks up the entry
            // "Combats".
            if (encounterType == EncounterType.Combats && !string.IsNullOrEmpty(regularCombatEvent))
            {
                // playNow stays false here, so the music is assigned but not started during setup.
                byIdPlayer.SetMusicByEvent(regularCombatEvent);
                return;
            }
            
            byIdPlayer.SetMusicById(encounterType.ToString());
        
        }
    }
}
