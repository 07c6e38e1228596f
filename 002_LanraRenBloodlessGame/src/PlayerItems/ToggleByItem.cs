/*
 * Switches this object, its children and two UnityEvents on or off depending on whether every
 * listed item meets the chosen inventory condition. Start finds the inventories of the items, runs
 * the first check and, unless checkOnStartOnly is set, listens for pickups and spends to check
 * again. OnDestroy removes those listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LanraRen.Common.ItemSystem;
using LanraRen.BloodlessGame.PlayerLogic;
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.PlayerItems
{
    // Turn children on and off based on item checks
    public class ToggleByItem : MonoBehaviour
    {
        public InventoryItemBase item;
        public InventoryItemBase[] extraItems;
        public Mode mode;
        public int requirement = 1;
        public bool invert = false;
        public bool toggleSelf = true;
        public bool toggleChildren = false;
        public bool checkOnStartOnly = false;
        public UnityEvent On;
        public UnityEvent Off;


        /// <summary>
        /// Null until the first Check, so the first check always applies a state and fires its
        /// event; after that only real changes do.
        /// </summary>
        private bool? isOn = null;
        private Inventory[] inventories;
        /// <summary>
        /// Built afresh on every read, with the main item placed last.
        /// </summary>
        private IEnumerable<InventoryItemBase> allItems
        {
            get
            {
                return extraItems.Append(item);
            }
        }

        private void Start()
        {
            // Items can sit in different inventories; Distinct keeps one subscription per
            // inventory.
            inventories = allItems
                .Select(i => BloodlessUtils.GetInventory(i))
                .Distinct()
                .ToArray();

            Check();
            foreach (var inventory in inventories)
            {
                if (!checkOnStartOnly)
                {
                    inventory.ItemPickedUp += OnChange;
                    inventory.ItemSpent += OnChange;
                }
            }
        }

        private void OnDestroy()
        {
            foreach (var inventory in inventories)
            {
                if (!checkOnStartOnly)
                {
                    inventory.ItemPickedUp -= OnChange;
                    inventory.ItemSpent -= OnChange;
                }
            }
        }

        private void OnChange(InventoryEventArgs args)
        {
            if (allItems.Contains(args.item))
                Check();
        }

        private void Check()
        {
            // Every item must pass before invert flips the result. In HasAtLeast with requirement
            // 2 and a count of 1, the check fails, so invert false turns off and invert true turns
            // on.
            if (allItems.All(k => CheckFor(k)) ^ invert)
            {
                if (isOn == null || isOn == false)
                    SetToOn();
            }
            else
            {
                if (isOn == null || isOn == true)
                    SetToOff();
            }
        }

        private bool CheckFor(InventoryItemBase item)
        {
            switch (mode)
            {
                case Mode.CollectOnce:
                    return BloodlessUtils.GetInventory(item).WasEverCollected(item);
                case Mode.HasAtLeast:
                    return BloodlessUtils.GetInventory(item).GetItemCount(item) >= requirement;
                default: throw new ArgumentOutOfRangeException(nameof(mode));
            }
        }

        /// <summary>
        /// Deactivating the object keeps its inventory subscriptions, which are removed only in
        /// OnDestroy, so a later change can switch it back on.
        /// </summary>
        void SetToOff()
        {
            isOn = false;

            if (toggleSelf) gameObject.SetActive(false);
            if (toggleChildren)
                foreach (Transform c in transform) c.gameObject.SetActive(false);

            Off.Invoke();
        }

        void SetToOn()
        {
            isOn = true;

            if (toggleSelf) gameObject.SetActive(true);
            if (toggleChildren)
                foreach (Transform c in transform) c.gameObject.SetActive(true);

            On.Invoke();
        }


        private bool IsHoldAmountMode => mode == Mode.HasAtLeast;

        public enum Mode
        {
            CollectOnce,
            HasAtLeast,
        }
    }
}
