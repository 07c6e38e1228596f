/*
 * Popup that shows a set of choice options and reports back the one the player picks.
 * PerformSelection stores the caller's callback, apply flag and context, fills the item group, and
 * gives every element a trigger that routes its press back to OnSelected. OnSelected either runs
 * the option's Apply and finishes in its continuation, or finishes at once. In both paths the
 * callback runs before Close.
 */
using System;
using UnityEngine;
using LanraRen.BakuEngine.Utils;
using LanraRen.Common.UI;
using LanraRen.Common.Utils;

namespace LanraRen.Common.ChoiceSelection
{
    public class ChoicePopup : Popup {
  
        [Serializable] 
        public class OptionSelectionTrigger : ITrigger {
            public ChoicePopup popup;
            public IChoiceOption target;

            public void Fire() {
                Debug.Log("Selection Trigger Fired");
                popup.OnSelected(target);
            }
        }
        
        public GenericItemsElsGroup group;
        [FMODUnity.EventRef]
        public string selectedSfx;
        
        Action<IChoiceOption> callback;
        bool applyOption;
        CallbackContext context;
        
        public void PerformSelection(IChoiceOption[] options, CallbackContext context, Action<IChoiceOption> onOptionSelected, bool applyOption = true) {
            callback = onOptionSelected;
            this.applyOption = applyOption;
            this.context = context;
            group.SetItems(options);
            SetupElements();
        }

        void SetupElements() {
            foreach (GenericItemElement element in group.Elements) {
                Debug.Log($"Setup {element.gameObject}");
                // Runs after SetItems, so the elements read here carry the options just passed.
                // The cast assumes every item in the group is an IChoiceOption.
                element.AddActionOverride(new OptionSelectionTrigger() {
                    target = (IChoiceOption) element.LocalizedItem.OriginalItem,
                    popup = this
                });
            }
        }
        
        void OnSelected(IChoiceOption choiceOption) {
            if (applyOption) {
                if (!string.IsNullOrEmpty(selectedSfx)) {
                    FMODUnity.RuntimeManager.PlayOneShot(selectedSfx);
                }
                // The callback and Close wait for the option to invoke this continuation, so an
                // Apply that never calls it leaves the popup open.
                choiceOption.Apply(context, () => {
                    callback(choiceOption);
                    Close();
                });
            } else {
                callback(choiceOption);
                Close();
            }
        }
        
    }
}
