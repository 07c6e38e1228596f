/*
 * IRoomModifier is the contract for room setup steps, with default members giving no icon and a
 * type-based debug name. RoomModBuilderAsset subclasses produce a requested number of modifiers.
 * They do so by repeating an asset modifier, by repeating an inline serialized modifier, or by
 * drawing items from a pool and wrapping each in a GiveItemReward.
 */
using System.Collections.Generic;
using System.Linq;
using LanraRen.BloodlessGame.Encounters;
using LanraRen.Common.ItemSystem;
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.Roguelike.RoomProgression
{
    public interface IRoomModifier
    {
        void SetupRoom(IngameScene scene);
        /// <summary>
        /// Default members are reached only through the interface type. RoomModifierAssetBase
        /// overrides both.
        /// </summary>
        public Sprite Icon => null;
        public string DebugName => "Room Mod " + GetType().Name;
    }
    public abstract class RoomModBuilderAsset : ScriptableObject
    {
        public abstract IEnumerable<IRoomModifier> GenerateRoomMods(int amount);
    }

    [CreateAssetMenu(menuName = "Bloodless/Roguelike/RoomProgression/Room Reward Builder/Chest")]
    public class FixedAssetRoomModBuilderAsset : RoomModBuilderAsset
    {
        public RoomModifierAssetBase asset;
        public override IEnumerable<IRoomModifier> GenerateRoomMods(int amount)
        {
            // The same asset instance is repeated amount times, so every room built from it shares
            // one modifier object.
            return Enumerable.Repeat((IRoomModifier)asset, amount);

        }
    }

    [CreateAssetMenu(menuName = "Bloodless/Roguelike/RoomProgression/Room Reward Builders/Manual")]
    public class FixedInlineRoomModBuilderAsset : RoomModBuilderAsset
    {
        [FormerlySerializedAs("reward")]
        [SerializeReference]
        public IRoomModifier roomMod;
        public override IEnumerable<IRoomModifier> GenerateRoomMods(int amount)
        {
            // All rooms share this single inline instance, so state set on it is seen by each
            // room.
            return Enumerable.Repeat(roomMod, amount);
        }
    }
    
    [CreateAssetMenu(menuName = "Bloodless/Roguelike/RoomProgression/Room Reward Builders/Pre Dropped")]
    public class PreDroppedRewardBuilderAsset : RoomModBuilderAsset
    {
        public ItemPoolAsset pool;
        public override IEnumerable<IRoomModifier> GenerateRoomMods(int amount)
        {
            // Select is lazy, so each enumeration makes new GiveItemReward objects.
            return pool.GetRandom(amount).Select(i => new GiveItemReward(i));
        }
    }
}
