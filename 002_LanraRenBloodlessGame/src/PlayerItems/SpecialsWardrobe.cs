/*
 * Keeps the special attacks equipped into a limited number of slots, lets the player cycle a
 * selection through them, and mirrors the state into blackboard variables. The constructor
 * subscribes to inventory pickups, so acquiring a special raises the unlocked flag and count and
 * may auto-equip it. Equip and unequip raise EquippedSpecialsChanged and then re-clamp the
 * selection. Selection changes go through the tracked variable's callback into SelectionChanged
 * and selectedSpecialVar. The explicit IWardrobe members take UI display objects and unwrap them
 * with CastItemObj before using the typed methods.
 */
using LanraRen.Common.ItemSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LanraRen.Basics.Utils;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Common.UI;
using LanraRen.Common.Debugging;
using LanraRen.Blackboards;

namespace LanraRen.BloodlessGame.PlayerItems
{

    public class SpecialsWardrobe : IWardrobe
    {
        private Setup setup;
        private Inventory inventory;
        private List<SpecialAttackItem> equipedSpecials;
        /// <summary>
        /// Given OnSelectionChanged as its callback; Reset uses SetValueWithoutCallback to skip it.
        /// </summary>
        private TrackedVariable<SpecialAttackItem> selection;
        private int selectedIndex;
        public event Action<SpecialAttackItem> SelectionChanged;
        public event Action EquippedSpecialsChanged;
        public SpecialAttackItem SelectedSpecial => selection.Value;

        public IEnumerable<SpecialAttackItem> EquipedSpecials => equipedSpecials;

        private bool IsFull => equipedSpecials.Count == setup.slots;

        public bool IsEquipped(SpecialAttackItem item)
        {
            return equipedSpecials.Contains(item);
        }

        public bool CanEquip(SpecialAttackItem item)
        {
            return !IsFull && !IsEquipped(item);
        }

        public SpecialsWardrobe(Setup setup, Inventory inventory)
        {
            this.setup = setup;
            this.inventory = inventory;
            inventory.ItemPickedUp += OnSpecialAcquired;
            equipedSpecials = new List<SpecialAttackItem>();
            selection = new TrackedVariable<SpecialAttackItem>(null, OnSelectionChanged);
        }
        /// <summary>
        /// Clears equipment and selection without raising either event, then sets the three
        /// blackboard variables directly, because the skipped callback would not do it.
        /// </summary>
        public void Reset()
        {
            equipedSpecials.Clear();
            selection.SetValueWithoutCallback(null);
            selectedIndex = 0;

            setup.unlockedSpecialsCountVar.Value = 0;
            setup.selectedSpecialVar.Value = null;
            setup.hasSpecialsVariable.ForceValueTo(false);
        }

        /// <summary>
        /// Every inventory pickup arrives here, and non-specials fail the cast and are ignored. The
        /// count variable rises by one per special pickup, and auto-equip happens only while a slot
        /// is free.
        /// </summary>
        void OnSpecialAcquired(InventoryEventArgs args)
        {
            var special = args.item as SpecialAttackItem;
            if (special != null)
            {
                setup.hasSpecialsVariable.ForceValueTo(true);
                setup.unlockedSpecialsCountVar.Value += 1;
                if (setup.autoEquip && !IsFull)
                {
                    EquipSpecial(special);
                }
            }
        }

        /// <summary>
        /// Listeners hear about the list change before the selection is re-clamped, so a handler
        /// that reads SelectedSpecial may still see the old value.
        /// </summary>
        public void EquipSpecial(SpecialAttackItem special)
        {
            equipedSpecials.Add(special);
            EquippedSpecialsChanged?.Invoke();
            ClampSelection();
        }

        public void UnequipSpecial(SpecialAttackItem special)
        {
            equipedSpecials.Remove(special);
            EquippedSpecialsChanged?.Invoke();
            ClampSelection();
        }

        public void SelectNext()
        {
            selectedIndex += 1;
            RefreshSelection();
        }
        public void SelectPrevious()
        {
            selectedIndex -= 1;
            RefreshSelection();
        }

        /// <summary>
        /// Clamps to Count rather than Count-1. RefreshSelection's modulo then wraps an index equal
        /// to Count back to 0: index 2 with two specials becomes 0.
        /// </summary>
        void ClampSelection()
        {
            selectedIndex = Mathf.Clamp(selectedIndex, 0, equipedSpecials.Count);
            RefreshSelection();
        }
        /// <summary>
        /// Wraps the index both ways. With three specials, SelectPrevious from 0 gives -1, which
        /// becomes 3 + -1 = 2, and SelectNext from 2 gives 3, which 3 % 3 turns into 0. An empty
        /// list clears the selection and leaves the index as it is.
        /// </summary>
        void RefreshSelection()
        {

            if (equipedSpecials.Count == 0)
            {
                selection.Value = null;
                return;
            }

            if (selectedIndex < 0)
                selectedIndex = equipedSpecials.Count + selectedIndex;

            selectedIndex = selectedIndex % equipedSpecials.Count;

            selection.Value = equipedSpecials[selectedIndex];
        }

        /// <summary>
        /// Pushes the selected special's action into the blackboard, or null when nothing is
        /// selected.
        /// </summary>
        void OnSelectionChanged(SpecialAttackItem previousValue, SpecialAttackItem newValue)
        {
            SelectionChanged?.Invoke(newValue);
            setup.selectedSpecialVar.Value = SelectedSpecial?.action;
        }

        /// <summary>
        /// Aliases EquippedSpecialsChanged, so subscribing through the interface adds to the same
        /// handler list.
        /// </summary>
        event Action IWardrobe.AnyChanges
        {
            add
            {
                EquippedSpecialsChanged += value;
            }

            remove
            {
                EquippedSpecialsChanged -= value;
            }
        }

        /// <summary>
        /// The cast result is tested through its conversion to bool, so a display object that
        /// doesn't resolve to a special gives false.
        /// </summary>
        bool IWardrobe.CanEquip(object displayItem)
        {
            var special = CastItemObj(displayItem);
            return special && CanEquip(special);
        }

        void IWardrobe.Equip(object displayItem)
        {
            var special = CastItemObj(displayItem);
            EquipSpecial(special);
        }


        void IWardrobe.Unequip(object displayItem)
        {
            var special = CastItemObj(displayItem);
            UnequipSpecial(special);
        }

        bool IWardrobe.IsEquipped(object displayItem)
        {
            var special = CastItemObj(displayItem);
            return special && IsEquipped(special);
        }

        /// <summary>
        /// Unwraps display objects recursively through their "item" data until it reaches a
        /// special; anything else logs a warning and returns null.
        /// </summary>
        public SpecialAttackItem CastItemObj(object item)
        {
            if (item is SpecialAttackItem)
                return (SpecialAttackItem)item;
            if (item is IDisplayableItem)
                return CastItemObj(((IDisplayableItem)item).GetData("item"));

            TalsaVikDebugging.LogWarning($"Failed cast of {item} in SpecialsWardrobe");
            return null;
        }


        public SaveData GetSaveData()
        {
            return new SaveData()
            {
                selectedIndex = selectedIndex,
                equippedSpecials = equipedSpecials.Select(s => s.Id).ToArray()
            };
        }

        /// <summary>
        /// Rebuilds the list from Ids, dropping entries that aren't specials and any beyond
        /// setup.slots. The selection comes from a new tracked variable instead of an assignment to
        /// Value, so neither event is raised and the blackboard variable is set by hand.
        /// </summary>
        public void LoadSaveData(SaveData saveData, InventoryItemRefs itemRefs)
        {
            selectedIndex = saveData.selectedIndex;
            equipedSpecials = saveData.equippedSpecials
                .Select(s => itemRefs.allItems[s])
                .OfType<SpecialAttackItem>()
                .Take(setup.slots)
                .ToList();
            if (equipedSpecials.Any())
            {
                // selectedIndex is clamped to the loaded count before use.
                selectedIndex = Mathf.Clamp(selectedIndex, 0, equipedSpecials.Count - 1);
                selection = new TrackedVariable<SpecialAttackItem>(equipedSpecials[selectedIndex], OnSelectionChanged);
                setup.selectedSpecialVar.Value = SelectedSpecial?.action;
            }
        }

        [Serializable]
        public class Setup
        {
            public int slots = 2;
            public bool autoEquip;
            public IntegerVariable unlockedSpecialsCountVar;
            public FlagVariable hasSpecialsVariable;
            public PlayerActionNodeVariable selectedSpecialVar;
        }

        [Serializable]
        public class SaveData
        {
            public int selectedIndex;
            public string[] equippedSpecials;
        }
    }
}
