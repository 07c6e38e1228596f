/*
 * Material item linked to a tea type, kept in the "materials" inventory.
 */
using UnityEngine;
using LanraRen.Common.ItemSystem;

namespace LanraRen.BloodlessGame.PlayerItems
{
    [CreateAssetMenu(menuName = "Bloodless/Economy/ShopItem/Tea Herbs")]
    public class TeaHerbItem : InventoryItemBase
    {
        [SerializeField] private bool autoFill = true;
        public TeaItem teaType;

        public override string InventoryID => "materials";
        public override bool ShowAfterConsumed => base.ShowAfterConsumed;

        /// <summary>
        /// Runs on each inspector validation, so while autoFill is on and teaType is set, manual
        /// edits to the name and description are overwritten.
        /// </summary>
        protected override void OnValidate()
        {
            base.OnValidate();
            if (teaType != null && autoFill)
            {
                description = teaType.description;
                displayName = teaType.displayName;
            }
        }

    }
}
