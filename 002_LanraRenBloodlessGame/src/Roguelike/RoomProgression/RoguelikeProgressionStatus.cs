/*
 * Tracks one run's position in the floors produced by the configured path generator.
 * currentFloorIndex starts at -1, meaning no floor has been entered. Each move increments it and
 * takes the selected room option, first by default, from that floor, or null past the last floor,
 * which sends the run to the ending scene. PrepareRun or Reset must run before any move, since the
 * path starts out null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraRen.Basics;
using LanraRen.BloodlessGame.Roguelike.Encounters;
using LanraRen.BloodlessGame.Utils;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using UnityEngine;
using UnityEngine.Serialization;


namespace LanraRen.BloodlessGame.Roguelike.RoomProgression
{
    public class RoguelikeProgressionStatus
    {
        [Serializable]
        public class Configs
        {
            public string endingScene;
            [SerializeReference]
            public IPathGenerator pathGenerator;
        }

        /// <summary>
        /// Null picks option 0, and it is cleared after each move, so a choice applies to one room
        /// only.
        /// </summary>
        public int? PathOptionSelection { get; set; } = null;
        /// <summary>
        /// The floor after the current one, so at index -1 it is path[0]; null once the last floor
        /// is entered.
        /// </summary>
        public PathFloor NextFloor => nextFloorIndex < path.Length ? path[nextFloorIndex] : null;
        private int nextFloorIndex => currentFloorIndex + 1;
        private int currentFloorIndex = -1;

        private Configs configs;

        public IEnumerable<string> Tags { get; private set; } = new List<string>();
        public Room ActiveRoom { get; set; }

        public RoguelikeProgressionStatus(Configs configs)
        {
            this.configs = configs;
        }

        private PathFloor[] path = null;

        /// <summary>
        /// Rebuilds the path but leaves index, room and tags as they are.
        /// </summary>
        public void PrepareRun()
        {
            RebuildPath();
        }

        public void Reset()
        {
            RebuildPath();
            currentFloorIndex = -1;
            ActiveRoom = null;
            Tags = Enumerable.Empty<string>();
        }

        void RebuildPath()
        {
            // Every call rolls a new random path.
            path = configs.pathGenerator.GetPath(this);
        }

        public string EndingScene => configs.endingScene;
        public int LastEnteredFloorIndex => currentFloorIndex;

        public void GoToNextRoomScene(Action action)
        {
            string roomScene = MoveStateToNextRoom();
            MonoSingleton<MonoSceneManager>.Instance.ExitToByPortal(roomScene, action);
        }

        public void DoRetryRespawn()
        {
            string roomScene = MoveStateToNextRoom();
            MonoSingleton<MonoSceneManager>.Instance.RespawnToScene(roomScene);
        }

        /// <summary>
        /// With a 5-floor path at index 4, the index becomes 5, no room comes back, the ending
        /// scene is returned, ActiveRoom becomes null, and Tags keep the last room's tags.
        /// </summary>
        public string MoveStateToNextRoom()
        {
            var nextRoom = GetNextRoom();
            var roomScene = nextRoom?.scene ?? configs.endingScene;
            if (nextRoom != null) Tags = nextRoom.preset.tags;
            ActiveRoom = nextRoom;

            return roomScene;
        }

        public Room GetNextRoom()
        {
            // Increments even past the end, so NextFloor stays null after the run ends.
            currentFloorIndex++;
            if (currentFloorIndex < path.Length)
            {
                var room = path[currentFloorIndex].RoomOptions[PathOptionSelection ?? 0];
                PathOptionSelection = null;

                return room;
            }
            else
            {
                return null;
            }
        }

        public void SkipToFinalBossMinus(int minus = 0)
        {
            // With 10 floors and minus 0 the index becomes 8, and the move below enters index 9,
            // the last floor. minus 1 enters index 8.
            currentFloorIndex = path.Length - 2 - minus;
            GoToNextRoomScene(() => { });
        }

        public Room[] GetRoomOptions()
        {
            LanraRen.Common.Debugging.PnSDebugging.Log($"Getting Options for floor {currentFloorIndex + 1}");
            
            // Null when there is no next floor.
            var floorOptions = NextFloor?.RoomOptions?.ToArray();

            if (floorOptions == null)
            {
                LanraRen.Common.Debugging.PnSDebugging.Log($"Last Room! No Room Options");
                return Array.Empty<Room>();
            }

            // Each option is labelled by its first modifier's DebugName, blank if it has none.
            LanraRen.Common.Debugging.PnSDebugging.Log($"Room Options are:\n" +
                                                          string.Join("\n", floorOptions.Select(r => r.roomModifiers.FirstOrDefault()?.DebugName)),
                                                          null);

            return floorOptions;
        }
        
        public static RoguelikeProgressionStatus Instance => RoguelikeRunner.Instance.RoguelikeProgressionStatus;
    }
}
