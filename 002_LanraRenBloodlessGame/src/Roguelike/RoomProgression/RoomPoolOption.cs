/*
 * Describes one kind of room and builds a number of them. Room i gets the i-th modifier from each
 * dynamic builder, followed by every fixed modifier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.Roguelike.RoomProgression
{
    [Serializable]
    public class RoomPoolOption
    {
        public RoomPreset preset;

        [FormerlySerializedAs("rewardTypeBuilder")]
        [FormerlySerializedAs("rewardType")] 
        public List<RoomModBuilderAsset> roomModsDynamic;
        public List<RoomModifierAssetBase> roomModsFixed;
        
        public Sprite iconOverride;

        public IEnumerable<Room> GenerateRooms(int amount)
        {
            Debug.Log("Generate Rooms");
            
            var generated = new List<Room>();
            
            //Gerar Seed Builders pra cada lote de misturado, pra depois a gente compor uma sala tendo acesso a cada builder
            var rewardsLists = roomModsDynamic.Select(r => r.GenerateRoomMods(amount).ToArray()).ToArray();
            for (int i = 0; i < amount; i++)
            {
                // Two builders and amount 3 give room 0 the modifiers [b1[0], b2[0], fixed…]. A
                // builder yielding fewer than amount items makes r[i] throw.
                var mods = rewardsLists.Select(r => r[i]).Concat(roomModsFixed).ToArray();
                
                // All generated rooms share the same preset and icon override objects.
                var room = new Room(preset,iconOverride, mods);
                generated.Add(room);
            }
            
            Debug.Log($"Generate Rooms result:\n {string.Join("\n", generated.Select(r => r.preset.roomType))}" );
            return generated;                                   
        }
    }
}
