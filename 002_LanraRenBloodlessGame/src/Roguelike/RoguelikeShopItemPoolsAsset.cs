/*
 * Creatable asset type holding the pools of RoguelikeShopSlot values that RoguelikeShopAsset draws
 * from; its behaviour comes from its base class.
 */
using LanraRen.BloodlessGame.Roguelike.RoomProgression;
using LanraRen.Common.ItemSystem;
using RandomDrops;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike
{
    [CreateAssetMenu(menuName = "Bloodless/Roguelike/Shop Pools Asset")]
    public class RoguelikeShopItemPoolsAsset : RngPackPoolSetAsset<RoguelikeShopSlot>
    {
        
    }
}
