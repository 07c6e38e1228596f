/*
 * Builds the whole run path. For every floor sequence whose checks pass, each preset builds a
 * floor, and every room then gets encounter and music modifiers plus a scene name. Scene names
 * come from shuffled queues, one default queue for Combat rooms and one named queue per other room
 * type. A drained queue is refilled with a fresh shuffle, so a pool's scenes repeat only after it
 * cycles. The queues live for one GetPath call and carry across floors. RoomPresetAsset only wraps
 * a RoomPreset as an asset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraRen.BloodlessGame.Roguelike.Encounters;
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.Roguelike.RoomProgression
{
    [Serializable]
    public class RandomizedRoomPath : IPathGenerator
    {
        /// <summary>
        /// An empty value makes combat rooms fall back to the music id lookup by encounter type.
        /// </summary>
        [FMODUnity.EventRef]
        public string regularCombatMusic;
        
        [FormerlySerializedAs("scenes")]
        public string[] defaultScenePool;

        /// <summary>
        /// The keys must include the room-type names GetMappedRoomId uses ("reward", "boss",
        /// "finalboss", "challenge"), or the pools lookup throws when that type is met.
        /// </summary>
        public GenericDictionary<string, ScenePool> scenePools;

        public GenericDictionary<EncounterType, EncounterPresetPool> EncounterPresets;
        public RoguelikeEnemyTable enemies;
        public FloorSequence[] allFloors;

        public PathFloor[] GetPath(RoguelikeProgressionStatus context)
        {
            // Created once per call and shared by every floor, so draws continue where the
            // previous floor stopped.
            var shuffledDefaultPool = GetShuffledDefaultPoolQueue();
            var pools = scenePools.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.GetShuffledQueue());

            return allFloors
                .SelectMany(f => f.GetPresets(true))
                .Select(preset =>
                {
                    var floor = preset.BuildFloor();
                    // New per floor: all options of the same room type on one floor share a scene.
                    // Three Combat options draw one default scene, and the second and third reuse
                    // it.
                    var roomsById = new Dictionary<string, string>();

                    foreach (var room in floor.RoomOptions)
                    {
                        // These modifiers come after those from GenerateRooms and the floor's
                        // extra builders, so they run last during setup.
                        SetupRoomMusic(room);

                        room.scene = GetMappedRoomId(roomsById, room.preset);
                    }

                    return floor;
                })
                .ToArray();

            void SetupRoomMusic(Room room)
            {
                switch (room.preset.roomType)
                {
                    case RoomPreset.RoomType.Combat:
                    case RoomPreset.RoomType.FinalBoss:
                    case RoomPreset.RoomType.Boss:
                    case RoomPreset.RoomType.Challenge:
                        // The encounter is picked at random per room when the path is built, not
                        // when the room is entered.
                        room.roomModifiers.Add(new EncounterSetupRoomMod(GetRandomEncounter(room.preset.encounterType), enemies)); 
                        room.roomModifiers.Add(new EncounterMusicSetupRoomMod(room.preset.encounterType, regularCombatMusic));
                        break;
                    case RoomPreset.RoomType.Reward:
                        // Reward rooms get no encounter or music modifiers.
                        break;
                    default:
                        // An unlisted room type aborts the whole path build.
                        throw new ArgumentOutOfRangeException();
                }
            }
            
            string GetMappedRoomId(Dictionary<string, string> roomsById, RoomPreset preset)
            {
                string unfilteredMap;
                switch (preset.roomType)
                {
                    case RoomPreset.RoomType.Combat:
                        // The empty key routes to the default pool in GetScenePool.
                        unfilteredMap = "";
                        break;
                    case RoomPreset.RoomType.Reward:
                        unfilteredMap = "reward";
                        break;
                    case RoomPreset.RoomType.FinalBoss:
                        unfilteredMap = "finalboss";
                        break;
                    case RoomPreset.RoomType.Boss:
                        unfilteredMap = "boss";
                        break;
                    case RoomPreset.RoomType.Challenge:
                        unfilteredMap = "challenge";
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                // Only the first room of a type on a floor draws from a queue.
                if (!roomsById.ContainsKey(unfilteredMap))
                {
                    roomsById[unfilteredMap] = GetScenePool(unfilteredMap);
                }
                
                return roomsById[unfilteredMap];
            }

            string GetScenePool(string pool = null)
            {

                if (string.IsNullOrEmpty(pool))
                {
                    string result;
                    
                    // Dequeue throws if the default pool has no scenes. With three scenes the
                    // fourth draw comes from a reshuffled queue and may repeat the third.
                    result = shuffledDefaultPool.Dequeue();
                    if (shuffledDefaultPool.Count == 0)
                        shuffledDefaultPool = GetShuffledDefaultPoolQueue();

                    return result;
                }
                else
                {
                    
                    string result;
                    // Same draw-then-refill rule as the default queue, but per named pool.
                    result = pools[pool].Dequeue();
                    if (pools[pool].Count == 0)
                        pools[pool] = scenePools[pool].GetShuffledQueue();
                    
                    return result;
                }

            }

            Queue<string> GetShuffledDefaultPoolQueue()
            {
                // OrderBy computes one random key per element, which shuffles the order.
                return new Queue<string>(defaultScenePool.OrderBy(_ => UnityEngine.Random.value));
            }
        }
        EncounterPresetAssetBase GetRandomEncounter(EncounterType presetEncounterType)
        {
            return EncounterPresets[presetEncounterType].GetRandom();
        }

        [Serializable]
        public class ScenePool
        {
            public string[] scenes;
            
            /// <summary>
            /// Same shuffle as the default pool, applied to this pool's scenes.
            /// </summary>
            public Queue<string> GetShuffledQueue()
            {
                return new Queue<string>(scenes.OrderBy(_ => UnityEngine.Random.value));
            }
        }
    }
    
    [CreateAssetMenu(menuName = "Bloodless/Roguelike/Room Preset")]
    public class RoomPresetAsset : ScriptableObject
    {
        public RoomPreset Room;
    }
}
