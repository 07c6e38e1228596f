/*
 * Shop item asset that gives out a fixed list of other items: it is collected instantly, is filed
 * under the "keys" inventory and cannot be selected in the UI.
 */
using LanraRen.Common.ItemSystem;
using UnityEngine;


namespace LanraRen.BloodlessGame.PlayerItems
{
    [CreateAssetMenu(menuName = "Bloodless/Economy/ShopItem/Item Bundle")]
    public class ItemBundleItem : InventoryItemBase
    {
        public Entry[] itemEntries;

        public override CollectMode collectMode => CollectMode.Instant;
        public override string InventoryID => "keys";
        protected override bool isUISelectable => false;

        /// <summary>
        /// The amount argument is not used, so each call picks up every entry once at its own
        /// amount; an empty array gives nothing.
        /// </summary>
        public override void OnAcquired(int amount)
        {
            foreach (var entry in itemEntries)
            {
                BloodlessUtils.Pickup(entry.item, entry.amount);
            }
        }


        [System.Serializable]
        public class Entry
        {
            public InventoryItemBase item;
            public int amount = 1;
        }
    }
}
