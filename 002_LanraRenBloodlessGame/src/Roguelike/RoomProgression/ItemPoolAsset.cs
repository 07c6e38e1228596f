/*
 * Item pool whose candidate list can optionally exclude items the player already owns.
 */
using System.Collections.Generic;
using System.Linq;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike.RoomProgression
{
    [CreateAssetMenu(menuName = "Bloodless/Roguelike/Item Pool")]
    public class ItemPoolAsset : PoolAsset<InventoryItemBase>
    {
        public bool duplicateProtection = false;
        
        protected override IEnumerable<InventoryItemBase> GetOptions()
        {
            var o = base.GetOptions();
            if (duplicateProtection)
            {
                // This keeps only items whose current count is zero or less. ToArray evaluates the
                // filter once, so the log and the returned options see the same items.
                o = o.Where(i => BloodlessUtils.GetCount(i) <= 0).ToArray();
                Debug.Log("Duplicate Protection: Available Items are:\n" + string.Join('\n', o.Select(i => i.name)));
            }

            return o;
        }
    }
}
