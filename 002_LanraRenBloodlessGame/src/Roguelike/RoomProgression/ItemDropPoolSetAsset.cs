/*
 * Item drop pool set asset, creatable from the menu, whose pools are item pools.
 */
using RandomDrops;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike.RoomProgression
{
    [CreateAssetMenu(menuName = "Bloodless/Items/Item Drop Pool Set Asset")]
    public class ItemDropPoolSetAsset : RngPackPoolSetAsset<ItemPoolAsset>
    {
    }
}
