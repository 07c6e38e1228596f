/*
 * Defines a shop preset authored as an asset through the Create menu. It serializes an icon, an
 * optional UI element prefab and an array of ShopStockPack assets, and exposes them through
 * IShopPreset.
 */
using System.Collections.Generic;
using LanraRen.Basics;
using LanraRen.Common.Xnode;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Serialization;

namespace LanraRen.Common.ItemSystem
{
    [CreateAssetMenu(menuName = "Common/Economy/Shop")]
    public class ShopAsset : ScriptableObject, IShopPreset
    {
        [SerializeField] private Sprite icon;
        [SerializeField] private ShopUIElement uiElOverride;

        /// <summary>
        /// The order of this array matters for saves, because ShopInstance stores and restores
        /// entry statuses by pack position.
        /// </summary>
        [SerializeField] public ShopStockPack[] stockPacks;

        public Sprite Icon => icon;
        public ShopUIElement UIElOverride => uiElOverride;

        /// <summary>
        /// Returns the serialized array itself, typed as IEnumerable.
        /// </summary>
        public IEnumerable<IShopStockPack> StockPacks => stockPacks;
    }
}
