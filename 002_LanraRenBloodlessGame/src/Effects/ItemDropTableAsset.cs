/*
 * Asset mapping inventory items to drop weights, with a weighted picker that returns one item per
 * call.
 */
using System.Linq;
using JammerTools.Common;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.Effects
{
    [CreateAssetMenu(menuName = "Bloodless/Items/Item Drop Table")]
    public class ItemDropTableAsset : ScriptableObject
    {
        public GenericDictionary<InventoryItemBase, float> table;

        // Random
        private WeightedRandom<InventoryItemBase> dropRandomizer;

        private void OnEnable()
        {
            // Built on enable from the table's keys and values, which must line up index by index;
            // later table edits apply only on the next enable.
            dropRandomizer = new WeightedRandom<InventoryItemBase>(table.Keys.ToArray(), table.Values.ToArray());
        }

        public InventoryItemBase GetDrop()
        {
            return dropRandomizer.GetNew();
        }
    }
}
