/*
 * Holds the player's tea slots. Each slot has a tea type, a capacity and an amount, is refilled
 * from a herb inventory, and is used one dose at a time. Slots are kept ordered by capacity,
 * largest first, with each Index matching the slot's list position, and moving the active slot
 * wraps around the list. A slot that empties is removed when RemoveOnEmptyEnabled is set and other
 * slots exist; otherwise it reverts to the null tea type. unlockedSlotsVar is updated whenever the
 * slot count changes. Slot contents can be snapshotted and restored in memory, and the whole
 * wardrobe is saved and loaded through SaveData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraRen.Blackboards;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.UI;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerItems
{
    public class TeaWardrobe
    {
        #region Definitions

        
        [Serializable]
        public class Setup
        {
            /// <summary>
            /// nullTea is the placeholder type given to new and emptied slots, and the display
            /// fallback when a slot has no type.
            /// </summary>
            public TeaItem nullTea;
            
            public bool debugSetupEnabled;
            public int startingSlots = 2;
            public int slotCapacities = 3;
            public DebugSlot[] debugSlots;
            public DebugSlot[] debugHerbs;
            
            public IntegerVariable unlockedSlotsVar;

            public string emptySlotDisplayName;
            [TextArea]
            public string emptySlotDescription;
            
            [Serializable]
            public class DebugSlot
            {
                public TeaItem type;
                public int amount = 3;
            }
        }
        
        public class Slot : ITeaSlot, IDisplayableItem, IAmountDisplay
        {
            public event Action AmountChanged;
            public event Action TypeChanged;
            
            public int Index { get; set; }
            public TeaItem TeaType { get; set; }
            public int Capacity { get; set; }
            public int Amount { get; set; }
            public bool IsFull => Amount >= Capacity;

            /// <summary>
            /// Display text falls back to nullTea when TeaType is null.
            /// </summary>
            private IDisplayableItem UIItem => TeaType != null ? TeaType : inventory.setup.nullTea;

            private TeaWardrobe inventory;
            private const int CapacitySmall = 1;

            public Slot(TeaWardrobe inventory)
            {
                this.inventory = inventory;
            }

            public void FireTypeChanged()
            {
                TypeChanged?.Invoke();
            }
            
            public void FireAmountChanged()
            {
                AmountChanged?.Invoke();
            }

            /// <summary>
            /// Amount is checked first, so the tea type is asked only when a dose is left.
            /// </summary>
            public bool CanUseOn(PlayerController player)
            {
                return Amount > 0 && TeaType.CanUseOn(player);
            }

            /// <summary>
            /// The amount drops before the tea is used and listeners are told. At zero the wardrobe
            /// then removes the slot or resets it to nullTea.
            /// </summary>
            public void UseOn(PlayerController player)
            {
                Amount--;
                TeaType.UseOn(player);
                AmountChanged?.Invoke();
                
                if (Amount == 0)
                    inventory.OnSlotEmpty(this);
            }

            #region IDisplayableItem

            string IDisplayableItem.Name => UIItem.Name;
            string[] IDisplayableItem.Description => UIItem.Description;
            string IDisplayableItem.LocalizationId => UIItem.LocalizationId;
            /// <summary>
            /// IsSmall picks the icon: capacity 1 or less uses iconSmall, and capacity 3 uses
            /// iconBig.
            /// </summary>
            Sprite IDisplayableItem.Icon => IsSmall ? TeaType.iconSmall : TeaType.iconBig;
            
            public bool IsSmall => Capacity <= CapacitySmall;
            bool IDisplayableItem.IsSelectable => UIItem.IsSelectable;

            /// <summary>
            /// "slot-amount" gives amount over capacity, for example "2/3". A null or invalid type
            /// shows "0/3" whatever the stored amount. Other ids go to the display item.
            /// </summary>
            object IDisplayableItem.GetData(string id)
            {
                if (id == "slot-amount")
                {
                    if (TeaType == null || !TeaType.IsValidType)
                        return "0/" + Capacity;
                    
                    return Amount + "/" + Capacity;
                }

                return UIItem.GetData(id);
            }
            
            #endregion

            #region Serialization

            /// <summary>
            /// The tea type is saved by Id, and LoadSaveData looks it up by that id in
            /// itemRefs.allItems.
            /// </summary>
            public SaveData GetSaveData()
            {
                return new()
                {
                    teaType = TeaType.Id,
                    Capacity = Capacity,
                    Amount = Amount,
                };
            }
            
            public void LoadSaveData(SaveData saveData, TeaItemRefs itemRefs)
            {
                TeaType = itemRefs.allItems[saveData.teaType];
                Capacity = saveData.Capacity;
                Amount = saveData.Amount;
            }

            [Serializable]
            public class SaveData
            {
                public string teaType;
                public int Capacity;
                public int Amount;
            }

            #endregion
        }

        #endregion

        #region Properties

        public event Action<ITeaSlot> ActiveSlotChanged;
        /// <summary>
        /// Lists tea types whose herb items are in the herb inventory, ordered by each type's
        /// orderIndex.
        /// </summary>
        public IEnumerable<TeaItem> UnlockedHerbs => herbsInventory.AllItems
            .OfType<TeaHerbItem>()
            .Select(t => t.teaType)
            .OrderBy(h => h.orderIndex);
        public IEnumerable<ITeaSlot> Slots => slots.AsReadOnly();
        
        private List<Slot> slots = new();
        private int activeSlotIndex;
        private Setup setup;
        private LanraRen.Common.ItemSystem.Inventory herbsInventory;

        /// <summary>
        /// This is the snapshot written by RegisterSlotStates and read by RestoreSlotStates.
        /// </summary>
        private (TeaItem, int)[] savedSlotStates;
        
        /// <summary>
        /// ActiveSlot is null when there are no slots.
        /// </summary>
        public ITeaSlot ActiveSlot => slots.Count > 0 ? slots[activeSlotIndex] : null;
        public int UnlockedSlotsAmount => slots.Count;

        #endregion

        #region Constructor
        
        /// <summary>
        /// The slots are built here, so with the debug setup on, debug herbs are picked up on
        /// construction.
        /// </summary>
        public TeaWardrobe(TeaWardrobe.Setup setup, LanraRen.Common.ItemSystem.Inventory herbsInventory, bool removeOnEmptyEnabled)
        {
            this.setup = setup;
            this.herbsInventory = herbsInventory;
            RemoveOnEmptyEnabled = removeOnEmptyEnabled;
            InitalizeSlots();
        }
        
        public bool RemoveOnEmptyEnabled { get; private set; }
        
        private void InitalizeSlots()
        {
            for (int i = 0; i < setup.startingSlots; i++)
            {
                // Only slots with a matching debug entry get its type and amount. The others start
                // as nullTea with 0.
                var debugValues = setup.debugSetupEnabled && setup.debugSlots.Length > i ? setup.debugSlots[i] : null;

                slots.Add(new(this)
                {
                    TeaType = debugValues?.type ?? setup.nullTea,
                    Amount = debugValues?.amount ?? 0,
                    Capacity = setup.slotCapacities,
                    Index = i,
                });
            }

            // With the debug setup enabled, debug herbs are picked up every time the slots are set
            // up, Reset included.
            if (setup.debugSetupEnabled)
                foreach (var toRefil in setup.debugHerbs)
                    BloodlessUtils.Pickup(toRefil.type.herbItem, toRefil.amount);
            
            setup.unlockedSlotsVar.Value = slots.Count;
        }

        /// <summary>
        /// The active index goes back to 0 without raising ActiveSlotChanged.
        /// </summary>
        public void Reset()
        {
            slots.Clear();
            InitalizeSlots();
            activeSlotIndex = 0;
        }

        #endregion

        #region Slots
        
        /// <summary>
        /// The new slot is appended and then sorted, so its Index may change. The active slot is
        /// kept by reference, not by position.
        /// </summary>
        public Slot UnlockSlot(int capacity)
        {
            Slot slot = CreateSlot(capacity);
            RefreshSlotOrder();
            return slot;
        }
        
        /// <summary>
        /// Index is the end of the list; callers re-sort afterwards to restore capacity order.
        /// </summary>
        private Slot CreateSlot(int capacity)
        {
            Slot newSlot = new(this)
            {
                Capacity = capacity,
                Index = slots.Count,
                TeaType = setup.nullTea,
                Amount = 0,
            };
            
            slots.Add(newSlot);
            setup.unlockedSlotsVar.Value = slots.Count;
            
            return newSlot;
        }
        
        private void RefreshSlotOrder()
        {
            if (slots.Count == 0) return;
            Slot activeSlot = slots[activeSlotIndex];

            // Make the bigger slots be first on the list (for easier UI sorting)
            slots = slots.OrderByDescending(s => s.Capacity).ToList(); 
            
            // Reset the indexes
            for (int i = 0; i < slots.Count; i++)
                slots[i].Index = i;
            
            // Finds the previously active slot in the new order and raises ActiveSlotChanged.
            // OrderByDescending is stable, so slots with equal capacity keep their relative order.
            SetSlot(slots.IndexOf(activeSlot));
        }

        public void SetToNextSlot() => SetSlot(activeSlotIndex + 1);
        public void SetToPreviousSlot() => SetSlot(activeSlotIndex - 1);

        public void SetSlot(int index)
        {
            if (slots.Count == 0) return;
            
            // The index wraps. With 3 slots, -1 becomes (−1+3)%3 = 2 and 3 becomes 0. Indexes
            // below -Count would stay negative.
            activeSlotIndex = (index + slots.Count) % slots.Count;
            ActiveSlotChanged?.Invoke(ActiveSlot);
        }

        /// <summary>
        /// Takes the smaller of the free space and the herbs owned. For example, capacity 3 with
        /// amount 1 and 5 herbs spends 2; with 1 herb it spends 1.
        /// </summary>
        public void FillSlotWithCurrentType(int index)
        {
            Slot slot = slots[index];
            int toPickup = slot.Capacity - slot.Amount;
            
            toPickup = Math.Min(toPickup, GetHerbCount(slot.TeaType));
            herbsInventory.Spend(slot.TeaType.herbItem, toPickup);
            
            slot.Amount += toPickup;
            slot.FireAmountChanged();
        }
        
        /// <summary>
        /// Uses the same cap as FillSlotWithCurrentType but no herbs. For example, 5 into a slot at
        /// 1/3 adds 2.
        /// </summary>
        public void FillSlotWithoutSpending(int index, int amount)
        {
            Slot slot = slots[index];
            int toPickup = slot.Capacity - slot.Amount;
            
            toPickup = Math.Min(toPickup, amount);
            
            slot.Amount += toPickup;
            slot.FireAmountChanged();
        }

        /// <summary>
        /// The old amount is discarded without returning herbs, and only TypeChanged is raised.
        /// </summary>
        public void ChangeSlotType(int index, TeaItem teaType)
        {
            Slot slot = slots[index];
            slot.TeaType = teaType;
            slot.Amount = 0;
            slot.FireTypeChanged();
        }

        public (TeaItem, int)[] GetSlotStates()
        {
            return slots.Select(s => (s.TeaType, s.Amount)).ToArray();
        }

        /// <summary>
        /// States are applied by position. The state must not have more entries than there are
        /// slots; slots past its length are left unchanged.
        /// </summary>
        public void OverrideSlotsState((TeaItem, int)[] state)
        {
            for(int i=0; i<state.Length; i++)
            {
                Slot slot = slots[i];
                slot.TeaType = state[i].Item1;
                slot.Amount = state[i].Item2;
                slot.FireTypeChanged();
                slot.FireAmountChanged();
            }
        }

        public void RegisterSlotStates()
        {
            savedSlotStates = GetSlotStates();
        }
        
        /// <summary>
        /// RegisterSlotStates must have run first to fill the snapshot.
        /// </summary>
        public void RestoreSlotStates()
        {
            OverrideSlotsState(savedSlotStates);
        }

        /// <summary>
        /// The last remaining slot is never removed; it reverts to nullTea instead.
        /// </summary>
        private void OnSlotEmpty(Slot slot)
        {
            if (RemoveOnEmptyEnabled && slots.Count > 1)
                RemoveSlot(slot.Index);
            else
                ChangeSlotType(slot.Index, setup.nullTea);
        }

        /// <summary>
        /// The active index moves to the previous position. For example, removing slot 2 selects 1,
        /// and removing slot 0 selects 0. Re-sorting then raises ActiveSlotChanged.
        /// </summary>
        private void RemoveSlot(int slotIndex)
        {
            slots.RemoveAt(slotIndex);
            setup.unlockedSlotsVar.Value = slots.Count;
            activeSlotIndex = Mathf.Max(0, slotIndex - 1);
            
            RefreshSlotOrder();
        }

        /// <summary>
        /// Iterating backwards keeps the indexes of unvisited slots valid. Unlike OnSlotEmpty, this
        /// can remove every slot.
        /// </summary>
        public void ClearEmptySlots()
        {
            for (int i = slots.Count - 1; i >= 0; i--)
            {
                if (slots[i].Amount == 0)
                    RemoveSlot(i);
            }
        }

        #endregion

        #region Utils

        public int GetHerbCount(TeaItem teaType) => herbsInventory.GetItemCount(teaType.herbItem);

        #endregion
        
        #region Serialization

        [Serializable]
        public class SaveData
        {
            public int activeSlotIndex;
            public Slot.SaveData[] slots;
        }
        
        public SaveData GetSaveData()
        {
            return new()
            {
                activeSlotIndex = activeSlotIndex,
                slots = slots.Select(s => s.GetSaveData()).ToArray(),
            };
        }

        /// <summary>
        /// The slot count is matched first with capacity-1 placeholders, which the saved capacities
        /// then overwrite. The saved active index is applied before re-sorting, so that slot stays
        /// active after the sort.
        /// </summary>
        public void LoadSaveData(SaveData saveData, TeaItemRefs itemRefs)
        {
            activeSlotIndex = saveData.activeSlotIndex;
            
            while (slots.Count < saveData.slots.Length)
                CreateSlot(1);
            while (slots.Count > saveData.slots.Length)
                slots.RemoveAt(slots.Count - 1);
            setup.unlockedSlotsVar.Value = slots.Count;
            
            for (int i = 0; i < saveData.slots.Length; i++)
                slots[i].LoadSaveData(saveData.slots[i], itemRefs);
            
            RefreshSlotOrder();
        }

        #endregion
    }
}
