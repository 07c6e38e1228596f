/*
 * Item drop asset that rolls its reward pools and returns one random item from the first pool
 * produced.
 */
using System.Linq;
using LanraRen.Common.ItemSystem;
using RandomDrops;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike.RoomProgression
{
    [CreateAssetMenu(menuName = "Bloodless/Items/Item Drop Asset")]
    public class ItemDropAsset : RngPackAsset<ItemPoolAsset, ItemDropPoolSetAsset>
    {
        public InventoryItemBase DropItem()
        {
            var data = GenerateRewards();
            // First throws if the roll produced no pools. GetRandom then picks one item from that
            // pool.
            return data.First().GetRandom();
        }
    }
}
