/*
 * Creates one slot button for each save in the active mode on Start, then wires explicit up/down
 * navigation. The created buttons and the pre-existing child button form one closed navigation
 * loop.
 */
using LanraRen.Basics;
using LanraRen.BloodlessGame.Persistence;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame {
    public class SaveSlotGenerator : MonoBehaviour {
        public GameObject saveSlotPrefab;

        private void Start() {
            var info = MonoSingleton<PersistenceManager>.Instance.ActiveModeSlotInfos;
            // Looked up before any slot is instantiated, so this is the child button that already
            // exists in the hierarchy.
            var newButton = GetComponentInChildren<Button>();

            var buttons = new List<Button>();
            foreach(var s in info) {
                // Slots without a save get no button; both components receive the same slot index.
                if(s.hasSave) {
                    var obj = Instantiate(saveSlotPrefab, gameObject.transform);
                    obj.GetComponent<SaveSlotButton>().slotIndex = s.slotIndex;
                    obj.GetComponent<GameStarterTrigger>().slotIndex = s.slotIndex;
                    buttons.Add(obj.GetComponent<Button>());
                }
            }

            // With no saves, the existing button keeps its own navigation.
            if(buttons.Count < 1)
                return;

            // Navigation runs opposite to creation order. For example, slots 0, 1, 2 become [2, 1,
            // 0]. Up from 2 and down from 0 lead to the existing button, which goes up to 0 and
            // down to 2.
            buttons.Reverse();
            for(var i = 0; i < buttons.Count; i++) {
                buttons[i].navigation = new Navigation {
                    mode = Navigation.Mode.Explicit,
                    selectOnUp = (i > 0) ? buttons[i - 1] : newButton,
                    selectOnDown = (i < buttons.Count - 1) ? buttons[i + 1] : newButton,
                };
            }
            newButton.navigation = new Navigation {
                mode = Navigation.Mode.Explicit,
                selectOnUp = buttons[buttons.Count - 1],
                selectOnDown = buttons[0],
            };
        }
    }
}
