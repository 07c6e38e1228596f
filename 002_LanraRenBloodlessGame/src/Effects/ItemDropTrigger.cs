/*
 * When triggered, rolls against dropRate and on success spawns the loot prefab at this position or
 * at DropPositionOverride, hands the chosen item to its ItemPickup, and launches it in a short
 * hop. DropMode picks the item: none, so the prefab keeps its own, a fixed item, or a draw from a
 * drop table. CheckInvalidDrop runs on awake to log a missing item and again before every spawn,
 * where it also skips single items already owned when disableIfOwned is set.
 */
using System;
using DG.Tweening;
using JammerTools.Common;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.Common.Debugging;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.Effects
{
    public class ItemDropTrigger : MonoTrigger
    {
        public enum DropMode
        {
            JustPrefab,
            SingleItem,
            DropTable
        }

        [Range(0, 1)] [SerializeField] private float dropRate = 1;

        [SerializeField] private GameObject loot;
        [SerializeField] private DropMode mode = DropMode.JustPrefab;
        [SerializeField] private Transform dropItemParent;

        public ItemDropTableAsset itemDropTable;
        public InventoryItemBase singleItemDrop;
        public bool disableIfOwned;
        private float dropDistance = 1;

        public bool fixateDirection = true;
        /// <summary>
        /// When fixateDirection is set, the sign picks the side: -1 throws left, 1 right; otherwise
        /// the side is a coin flip.
        /// </summary>
        public float fixedDirection = -1;

        public Vector3? DropPositionOverride { get; set; }

        protected override void OnTriggered()
        {
            if (!enabled)
            {
                return;
            }

            TryDrop();
        }

        private void TryDrop()
        {
            // E.g. a dropRate of 0.25 spawns only when Random.value falls below 0.25, roughly one
            // trigger in four.
            if (dropRate > UnityEngine.Random.value)
            {
                SpawnDroppable();
            }
        }

        protected override void OnAwake()
        {
            if (enabled)
            {
                CheckInvalidDrop();
            }
        }

        private void SpawnDroppable()
        {
            // check for proper setup
            if (CheckInvalidDrop())
            {
                return;
            }

            Vector3 pos = DropPositionOverride == null ? transform.position : DropPositionOverride.Value;
            GameObject lootInstance = Instantiate(loot, pos, Quaternion.identity);
            // Parented after spawning, so the local moves below happen in the parent's space.
            lootInstance.transform.parent = dropItemParent;


            var pickupInstance = lootInstance.GetComponent<ItemPickup>();
            RunSetup(pickupInstance);

            var col = lootInstance.GetComponent<Collider2D>();
            // The collider stays off until the launch sequence completes.
            col.enabled = false;

            // animate
            Sequence launch = DOTween.Sequence();
            // The blendable moves add together: over 0.5s the item slides dropDistance sideways
            // while rising dropDistance in 0.25s and falling back in the next 0.25s, growing from
            // zero scale in the first 0.25s.
            var dir = ((fixateDirection ? fixedDirection : UnityEngine.Random.value > 0.5f ? 1 : -1) * dropDistance) *
                      Vector2.right;
            launch.Join(lootInstance.transform.DOBlendableLocalMoveBy(dir, 0.5f));
            launch.Join(lootInstance.transform.DOBlendableLocalMoveBy(Vector2.up * dropDistance, 0.25f).SetLoops(2,
                loopType: LoopType.Yoyo));
            launch.Join(lootInstance.transform.DOScale(Vector3.zero, 0.25f).From());
            launch.OnComplete(() => col.enabled = true);
        }

        private bool CheckInvalidDrop()
        {
            // Prefabs without an ItemPickup are not validated and pass.
            var pickup = loot.GetComponent<ItemPickup>();
            if (pickup != null)
            {
                var itemToDrop = GetDropItem();
                // Make sure item to drop is valid
                if (pickup.inventoryItem == null && itemToDrop == null)
                {
                    TalsaVikDebugging.LogWarning("Item Drop Trigger Has no Item to drop and will be ignored",
                        gameObject);
                    return true;
                }

                // Ownership is checked only in SingleItem mode, against the inventory returned for
                // that item.
                if (disableIfOwned && mode == DropMode.SingleItem &&
                    BloodlessUtils.GetInventory(itemToDrop).HasItem(itemToDrop))
                {
                    return true;
                }
            }

            return false;
        }

        private void RunSetup(ItemPickup pickupInstance)
        {
            var dropItem = GetDropItem();
            if (dropItem != null)
            {
                pickupInstance.SetItem(dropItem);
            }
        }

        private InventoryItemBase GetDropItem()
        {
            switch (mode)
            {
                case DropMode.JustPrefab:
                    return null;
                case DropMode.SingleItem:
                    return singleItemDrop;
                case DropMode.DropTable:
                    return itemDropTable.GetDrop();
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
