/*
 * Switches this object, its children and two UnityEvents on or off depending on whether every
 * listed key meets the chosen condition. All keys are checked in the inventory of the main key.
 * Start runs the first check and, unless checkOnStartOnly is set, checks again on each pickup or
 * spend of a listed key.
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
    public class ToggleByKey : MonoBehaviour
    {
        public KeyItem key;
        public KeyItem[] extraKeys;
        public Mode mode;
        public int requirement = 1;
        public bool invert = false;
        public bool toggleSelf = true;
        public bool toggleChildren = false;
        public bool checkOnStartOnly = false;
        public UnityEvent On;
        public UnityEvent Off;


        /// <summary>
        /// Null until the first Check, so the first check always applies a state and fires On or
        /// Off.
        /// </summary>
        private bool? isOn = null;
        private Inventory inventory;
        private IEnumerable<KeyItem> allKeys
        {
            get
            {
                return extraKeys.Append(key);
            }
        }

        private void Start()
        {
            // Only the main key's inventory is fetched, and CheckFor tests the extra keys against
            // it as well.
            inventory = BloodlessUtils.GetInventory(key);
            Check();
            if (!checkOnStartOnly)
            {
                inventory.ItemPickedUp += OnChange;
                inventory.ItemSpent += OnChange;
            }
        }

        private void OnDestroy()
        {
            // The null test covers an object destroyed before its Start ran.
            if (inventory != null && !checkOnStartOnly)
            {
                inventory.ItemPickedUp -= OnChange;
                inventory.ItemSpent -= OnChange;
            }
        }

        private void OnChange(InventoryEventArgs args)
        {
            if (allKeys.Contains(args.item))
                Check();
        }

        private void Check()
        {
            // In CollectOnce with two keys where only one was ever collected, All gives false, so
            // invert false turns off and invert true turns on.
            if (allKeys.All(k => CheckFor(k)) ^ invert)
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

        private bool CheckFor(KeyItem key)
        {
            switch (mode)
            {
                case Mode.CollectOnce:
                    return inventory.WasEverCollected(key);
                case Mode.HasAtLeast:
                    return inventory.GetItemCount(key) >= requirement;
                default: throw new ArgumentOutOfRangeException(nameof(mode));
            }
        }

        /// <summary>
        /// Deactivating the object keeps its subscriptions until OnDestroy, so a later pickup can
        /// switch it back on.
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
