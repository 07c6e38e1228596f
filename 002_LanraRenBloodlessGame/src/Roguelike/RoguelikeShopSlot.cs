/*
 * Defines one shop slot: where its item comes from, its price and an optional currency override.
 * BuildEntry turns it into a ShopEntry. The item source is serialized by reference, so a slot can
 * hold either a fixed item or an item pool that returns a random item.
 */
using System;
using LanraRen.BloodlessGame.Roguelike.RoomProgression;
using LanraRen.Common.ItemSystem;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike
{
    [Serializable]
    public class RoguelikeShopSlot
    {
        [SerializeReference]
        private ItemSource source;
        public int price = 15;
        public ShopCurrency currencyOverride;

        /// <summary>
        /// The source is asked for its item on every call, so for ItemPool two calls can return
        /// different items. Stock is fixed at 1 and marked limited, and price (15 by default)
        /// becomes the starting price.
        /// </summary>
        public ShopEntry BuildEntry(ShopCurrency defaultCurrency)
        {
            return new ShopEntry()
            {
                DefaultCurrency = defaultCurrency,
                currencyOverride = currencyOverride,
                item = source.GetItem(),
                startingPrice = price,
                stock = 1,
                limited = true 
            };
        }

        [Serializable]
        private abstract class ItemSource
        {
            public abstract InventoryItemBase GetItem();
        }

        [Serializable]
        private class SingleItem : ItemSource
        {
            public InventoryItemBase item;

            public override InventoryItemBase GetItem()
            {
                return item;
            }
        }

        [Serializable]
        private class ItemPool : ItemSource
        {
            public ItemPoolAsset pool;
            
            public override InventoryItemBase GetItem()
            {
                return pool.GetRandom();
            }
        }
    }
}
