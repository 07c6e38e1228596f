/*
 * Editor-created pool set asset holding RoomPoolOption entries, the pool type FloorOptionsAsset
 * draws from.
 */
using RandomDrops;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike.RoomProgression
{
    [CreateAssetMenu(menuName = "Bloodless/Roguelike/RoomProgression/Floor Pool")]
    public class FloorOptionsPoolSet : RngPackPoolSetAsset<RoomPoolOption>
    {
    }
}
