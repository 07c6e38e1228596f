/*
 * Trinket item that is collected instantly into the "trinkets" inventory. It exposes its base
 * display fields through ITrinketDisplay and charges equipCost as both its shown cost and its slot
 * cost.
 */
using LanraRen.Common.ItemSystem;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerItems
{
    [CreateAssetMenu(menuName = "Bloodless/Economy/ShopItem/Trinket")]
    public class TrinketItem : InventoryItemBase, ITrinketDisplay, ISlotCostItem
    {
        public int equipCost;
        public EffectAsset effect;

        #region ITrinketDisplay
        string ITrinketDisplay.LocalizationId => localizationId;
        string ITrinketDisplay.DisplayName => displayName;
        string ITrinketDisplay.Description => description;
        Sprite ITrinketDisplay.sprite => sprite;
        bool ITrinketDisplay.IsRealTrinket => true;
        TrinketItem ITrinketDisplay.Trinket => this;
        int ITrinketDisplay.Cost => equipCost;
        #endregion

        int ISlotCostItem.SlotCost => equipCost;

        public override CollectMode collectMode => CollectMode.Instant;
        public override string InventoryID => "trinkets";

        /// <summary>
        /// Calls Init on the effect at every editor validation.
        /// </summary>
        protected override void OnValidate()
        {
            base.OnValidate();
            effect.Init();
        }

        /// <summary>
        /// Empty override, so acquiring a trinket runs no logic in this class.
        /// </summary>
        public override void OnAcquired(int amount)
        {
        }
    }
}
