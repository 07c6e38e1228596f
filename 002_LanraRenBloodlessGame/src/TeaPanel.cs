/*
 * Builds the tea screen, with a row of slot elements from the wardrobe's slots and a list of herb
 * elements from its unlocked herbs, each padded with placeholder objects up to a minimum count. It
 * tracks the selected slot index and the hovered tea and publishes changes through events that the
 * slot and herb elements listen to. It also keeps explicit controller navigation between the slot
 * row and the herb list. Start runs in a fixed order: the wardrobe is read before building, herbs
 * are built before slot navigation reads the first herb, and OnSlotChanged runs last to subscribe
 * to the selected slot. Horizontal teaChangeInput cycles the selected slot while focus is outside
 * the slot row.
 */
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.Common.UI;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame {
    public class TeaPanel : MonoBehaviour {
        public TeaHerbUIElement herbElPrefab;
        public GameObject emptyHerbPrefab;
        public Transform herbsPanel;

        public TeaSlotUIElement slotElPrefab;
        public GameObject emptySlotElPrefab;
        public Transform slotsPanel;

        /// <summary>
        /// Placeholders are not kept in slotEls or herbEls, so they take no part in selection or
        /// navigation.
        /// </summary>
        public int minSlotsInUI = 3;
        public int minHerbsInUI = 4;

        public TextMeshProUGUI selectionLabel;
        public TextMeshProUGUI selectionDescription;

        public event Action SelectedSlotChanged;
        public event Action HoveredHerbTypeChanged;
        public UnityEngine.Events.UnityEvent selectionChangedEvent;
        private int selectedSlotIndex;
        /// <summary>
        /// Null when there are no slots; selectedSlotIndex starts at 0.
        /// </summary>
        public TeaSlotUIElement SelectedSlot => slotEls.Count <= 0 ? null : slotEls[selectedSlotIndex];
        public TeaItem HoveredTeaType { get; private set; }

        private List<TeaSlotUIElement> slotEls;
        private List<TeaHerbUIElement> herbEls;

        public InputActionReference teaChangeInput;
        private TeaWardrobe teaInventory;

        private void Start() {
            // teaInventory is set here, and OnDestroy uses it to tell whether Start ran before it
            // removes handlers.
            teaChangeInput.action.performed += OnOptionInput;
            teaInventory = BloodlessGameStateManager.Instance.TeaWardrobe;
            ClearPanels();
            BuildSlotEls();
            BuildHerbEls();
            BuildSlotsNavigation();
            OnSlotChanged();
        }

        private void ClearPanels() {
            // Destroy takes effect at the end of the frame, so the old children are still present
            // while the new ones are built.
            foreach(Transform child in herbsPanel) {
                Destroy(child.gameObject);
            }
            foreach (Transform child in slotsPanel) {
                Destroy(child.gameObject);
            }
        }

        private void BuildHerbEls() {
            herbEls = new List<TeaHerbUIElement>();
            int lastIndex = 0;
            foreach (var herbType in teaInventory.UnlockedHerbs) {
                var el = Instantiate(herbElPrefab, herbsPanel);
                el.Initialize(this, herbType);
                herbEls.Add(el);
                lastIndex++;
            }
            //Fill with empty herb elements
            for (int i = lastIndex; i < minHerbsInUI; i++) {
                Instantiate(emptyHerbPrefab, herbsPanel);
            }
        }

        private void BuildSlotEls() {
            slotEls = new List<TeaSlotUIElement>();
            int index = 0;
            //Build slot elements for each slot in the inventory
            foreach (var slot in teaInventory.Slots) {
                // Incremented before spawning, so after the loop index equals the number of slots.
                index++;
                var slotEl = Instantiate(slotElPrefab, slotsPanel);
                slotEl.Initialize(this, slot);
                slotEls.Add(slotEl);
            }
            //Add the minimum amount of ui slots needed to show with empty elements
            for (int i = index; i < minSlotsInUI; i++) {
                Instantiate(emptySlotElPrefab, slotsPanel);
            }
        }

        private void OnDestroy() {
            if(teaInventory == null) {
                return;
            }
            teaChangeInput.action.performed -= OnOptionInput;
            if (slotEls.Count > 0) {
                // Only the selected slot carries the RefreshLabel subscription, so this is the one
                // to remove.
                slotEls[selectedSlotIndex].Slot.TypeChanged -= RefreshLabel;
            }
        }

        /// <summary>
        /// Values not below the slot count are ignored; setting the current index still runs
        /// OnSlotChanged, which removes and re-adds the same subscription and so leaves one.
        /// </summary>
        public void SetSlot(int value) {
            if (value < slotEls.Count) {
                var previous = selectedSlotIndex;
                selectedSlotIndex = value;
                OnSlotChanged(previous);
            }
        }

        public void OnTeaSlotClicked(TeaSlotUIElement slot) {
            if (slot != SelectedSlot) {
                SetSlot(slot.Slot.Index);
            }
            // After a slot is clicked, focus moves to the first herb so the player can choose what
            // to pour into it.
            if(herbEls.Count > 0) {
                EventSystem.current.SetSelectedGameObject(herbEls[0].gameObject);
            }
        }

        public void SetHoveredTea(TeaItem teaType) {
            HoveredTeaType = teaType;
            HoveredHerbTypeChanged?.Invoke();
            RefreshLabel();
        }

        private void OffsetSlot(int delta) {
            var previous = selectedSlotIndex;
            selectedSlotIndex += delta;
            // Wraps both ways: with 3 slots, index 2 plus 1 gives (3+3)%3 = 0, and index 0 minus 1
            // gives (-1+3)%3 = 2. This holds for steps of one, which is all the callers pass.
            selectedSlotIndex = (selectedSlotIndex + slotEls.Count) % slotEls.Count;
            if (previous != selectedSlotIndex) {
                OnSlotChanged(previous);
            }
        }

        /// <summary>
        /// Keeps exactly one TypeChanged subscription, on the selected slot, so the label refreshes
        /// when that slot's type changes; previous is null only on the first call, from Start.
        /// </summary>
        private void OnSlotChanged(int? previous = null) {
            if (previous != null) {
                slotEls[previous.Value].Slot.TypeChanged -= RefreshLabel;
            }
            SelectedSlot.Slot.TypeChanged += RefreshLabel;
            SelectedSlotChanged?.Invoke();
            selectionChangedEvent?.Invoke();
            RefreshNavigation();
        }

        private void RefreshNavigation() {
            // Skipped with no herbs or fewer than two slots; otherwise the first herb leads up to
            // the selected slot and down to the second herb, and has no left or right link.
            if (herbEls.Count <= 0 || slotEls.Count <= 1) {
                return;
            }
            Navigation nav;

            nav = new Navigation {
                mode = Navigation.Mode.Explicit,
                selectOnUp = SelectedSlot.button
            };
            if(herbEls.Count > 1) {
                nav.selectOnDown = herbEls[1].button;
            }
            herbEls[0].button.navigation = nav;
        }

        /// <summary>
        /// Only the end slots get explicit links, wrapping to each other and going down to the
        /// first herb, while middle slots keep their prefab navigation. This reads herbEls[0], so
        /// the herb elements must be built first.
        /// </summary>
        private void BuildSlotsNavigation() {
            if (slotEls.Count <= 1) {
                return;
            }
            var firstButton = slotEls[0].button;
            var lastButton = slotEls[slotEls.Count - 1].button;

            //Set first slot navigation
            firstButton.navigation = new Navigation {
                mode = Navigation.Mode.Explicit,
                selectOnLeft = lastButton,
                selectOnRight = slotEls[1].button,
                selectOnDown = herbEls[0].button
            };

            //Set last slot navigation
            lastButton.navigation = new Navigation {
                mode = Navigation.Mode.Explicit,
                selectOnLeft = slotEls[slotEls.Count - 2].button,
                selectOnRight = firstButton,
                selectOnDown = herbEls[0].button
            };
        }

        /// <summary>
        /// The label follows the hovered tea, not the selected slot's type, and shows the full
        /// description rather than the short one.
        /// </summary>
        private void RefreshLabel() {
            var locKeyName = new LocalizedString("ItemInfo", HoveredTeaType.localizationId + "_displayName");
            var locKeyDescription = new LocalizedString("ItemInfo", HoveredTeaType.localizationId + "_description");

            selectionLabel.text = locKeyName.GetLocalizedString();
            selectionDescription.text = locKeyDescription.GetLocalizedString();
        }

        private void OnOptionInput(InputAction.CallbackContext obj) {
            if (!enabled) {
                return;
            }
            var selected = EventSystem.current.currentSelectedGameObject;
            // Ignored when nothing is selected or a slot has focus; input such as (0.7, 0.7) is
            // ignored because |y| >= |x|, while (-0.8, 0.3) moves one slot left.
            if (selected != null && selected.GetComponent<TeaSlotUIElement>() == null) {
                Vector2 input = obj.ReadValue<Vector2>();
                if (Mathf.Abs(input.y) >= Mathf.Abs(input.x)) {
                    return;
                }
                if (input.x < 0) {
                    OffsetSlot(-1);
                }else {
                    OffsetSlot(1);
                }
            }
        }
    }
}
