/*
 * Opens a ChoicePopup from a trigger and reports back through the context callback. The options
 * come from the source blackboard if they are already stored there. Otherwise they are built once
 * from the builders and stored, so later fires on the same blackboard reuse them. The blackboard's
 * "completed" flag records whether the popup ended with a pick (true) or was closed without one
 * (false).
 */
using System;
using System.Linq;
using LanraRen.BakuEngine.Utils;
using LanraRen.Common.Utils;
using LanraRen.Common.UI;
using UnityEngine;
using XNode;

namespace LanraRen.Common.ChoiceSelection {
    public class ChoiceSelectionTrigger : ContextCallbackTrigger {
    
        public ChoiceSelectionTrigger(params IChoiceBuilder[] optionBuilders) {
            this.optionBuilders = optionBuilders;
        }

        public ChoiceSelectionTrigger() {
        }

        public const string BlackboardVarId = "selection_options";
        
        [SerializeReference]
        IChoiceBuilder[] optionBuilders;

        /// <summary>
        /// Wraps each fixed option in its own builder, so the trigger yields the options in the
        /// given order.
        /// </summary>
        public static ChoiceSelectionTrigger FromOptions(params IChoiceOption[] options) {
            return new ChoiceSelectionTrigger(
                options.Select(o => new PreGeneratedChoiceBuilder(o)).ToArray()
            );
        }
        
        public override void Fire(CallbackContext context, Action callback) {
            context.SourceBlackboard["completed"] = false;

            ChoicePopup popup = Popup.Spawn<ChoicePopup>();
            
            IChoiceOption[] options = GetOrBuildOptions(context);

            // Handles a close without a pick: the callback still runs, but "completed" stays
            // false.
            Action onClosed = () => {
                callback();
            };
            popup.Closed += onClosed;
            
            popup.PerformSelection(options, context, option => {
                // Unsubscribed first because ChoicePopup calls this handler before Close. A Closed
                // event raised by that Close then does not run the callback a second time.
                popup.Closed -= onClosed;
                context.SourceBlackboard["completed"] = true;
                callback();
            });
            
        }

        IChoiceOption[] GetOrBuildOptions(CallbackContext context) {
            // Once BlackboardVarId is set, the builders are not consulted again for this
            // blackboard.
            if (context.SourceBlackboard.ContainsKey(BlackboardVarId)) {
                return context.SourceBlackboard.Get<IChoiceOption[]>(BlackboardVarId);
            }

            IChoiceOption[] result = optionBuilders
                .SelectMany(b => b.BuildOptions(context))
                .ToArray();
            
            context.SourceBlackboard[BlackboardVarId] = result;
            return result;
        }
        
    }
}
