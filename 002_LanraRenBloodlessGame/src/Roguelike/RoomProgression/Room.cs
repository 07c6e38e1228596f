/*
 * A serializable room choice: its target scene, its preset, an ordered list of modifiers run at
 * setup, and an optional preview sprite. PreviewSprite uses the override first, then the first
 * modifier with an icon, else null.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Serialization;
using Object = System.Object;


namespace LanraRen.BloodlessGame.Roguelike.RoomProgression
{
    [Serializable]
    public class Room
    {
        public string scene;
        [SerializeField] Sprite previewSpriteOverride;

        [SerializeReference]
        public List<IRoomModifier> roomModifiers;

        public RoomPreset preset;

        public Sprite PreviewSprite => previewSpriteOverride != null ? previewSpriteOverride : roomModifiers.FirstOrDefault(r => r.Icon != null)?.Icon;
        
        public Room(RoomPreset roomPreset, Sprite iconOverride = null, params IRoomModifier[] roomModifiers)
        {
            this.preset = roomPreset;
            // Copies the params into a new list, so later appends by floor building do not touch
            // the caller's array.
            this.roomModifiers = roomModifiers.ToList();
            this.previewSpriteOverride = iconOverride;
        }
    }
}
