/*
 * A serializable set of scene references for a roguelike combat room: its encounter, its shop and
 * the player for its combat music.
 */
using System;
using LanraRen.BloodlessGame.Encounters;
using LanraRen.BloodlessGame.Roguelike;
using LanraRen.BloodlessGame.Roguelike.RoomProgression;

namespace LanraRen.BloodlessGame
{
    [Serializable]
    public class RoguelikeCombatSceneRefs : ISceneRefSet
    {
        public Encounter Encounter;
        public RoguelikeShop shop;
        public ByIdMusicPlayer CombatMusicPlayer;
    }
}
