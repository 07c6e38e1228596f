/*
 * Editor-created random pack of RoomPoolOption results drawn from FloorOptionsPoolSet pools. It
 * also holds extra builders, and FloorPreset.BuildFloor adds one modifier from each of them to
 * every generated room.
 */
using System.Collections.Generic;
using LanraRen.Common.ItemSystem;
using RandomDrops;
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.Roguelike.RoomProgression
{
    [CreateAssetMenu(menuName = "Bloodless/Roguelike/RoomProgression/Floor Options")]
    public class FloorOptionsAsset : RngPackAsset<RoomPoolOption, FloorOptionsPoolSet>
    {
        public List<RoomModBuilderAsset> extraMods;
    }
}
