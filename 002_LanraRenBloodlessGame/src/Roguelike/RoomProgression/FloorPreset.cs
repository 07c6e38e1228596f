/*
 * FloorSequence gates a list of floor presets behind condition checks and may shuffle their order.
 * FloorPreset turns its options table into one PathFloor: it rolls grouped results, expands each
 * into that many rooms, and appends the extra builders' modifiers to every room.
 */
using System.Linq;
using JammerTools.Common;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike.RoomProgression
{
    [System.Serializable]
    public class FloorSequence
    {
        [SerializeReference]
        public IConditionCheck[] checks = System.Array.Empty<IConditionCheck>();
        public bool randomized;
        
        public FloorPreset[] presets;

        public FloorPreset[] GetPresets(bool performChecks = true)
        {
            if (performChecks)
            {
                if (checks != null)
                {
                    // A single failing check drops the whole sequence, and a null checks array
                    // skips checking.
                    if (checks.Any(c => !c.Perform())) return System.Array.Empty<FloorPreset>();
                }
            }
            
            return randomized ? presets.Shuffled() : presets;
        }
    }
    
    [System.Serializable]
    public class FloorPreset
    {
        public FloorOptionsAsset table;


        public PathFloor BuildFloor()
        {
            return new PathFloor(table.GenerateRewardsGrouped()
                .SelectMany(o =>
                {
                    // Each grouped result yields amount rooms of that option; two results of
                    // amounts 2 and 1 give a floor with three room options.
                    var rooms = o.result.GenerateRooms(o.amount).ToList();
                    foreach (var room in rooms)
                    {
                        // Evaluated by AddRange once per room, so every room gets one fresh
                        // modifier from each extra builder. First throws if a builder yields none.
                        var mods = table.extraMods.Select(a => a.GenerateRoomMods(1).First());
                        room.roomModifiers.AddRange(mods);
                
                    }
                    
                    return rooms;
                })
                .ToArray());
        }
    }
}
