/*
 * Applies a room's modifiers to a gameplay scene. Run does nothing for a null room, such as
 * ActiveRoom after the path ends. Otherwise it logs the modifier type names and calls SetupRoom in
 * list order, so modifiers appended later while the path is built run later.
 */
using System.Linq;
using LanraRen.BloodlessGame.Utils;
using LanraRen.Common.Debugging;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike.RoomProgression
{
    public class RoomBehavioursSetup
    {
        private Room room;
        private IngameScene gameplayScene;

        public RoomBehavioursSetup(Room room, IngameScene gameplayScene)
        {
            this.room = room;
            this.gameplayScene = gameplayScene;
        }

        public void Run()
        {
            if (room == null)
                return;

            PnSDebugging.Log($"Firing Room Start Behaviours: ({string.Join(", ", room.roomModifiers.Select(r => r.GetType().Name))})", gameplayScene, category: "initialization",
                logColor: ColorUtils.PastelPurple);

            foreach (var trigger in room.roomModifiers)
            {
                trigger.SetupRoom(gameplayScene);
            }
        }
    }
}
