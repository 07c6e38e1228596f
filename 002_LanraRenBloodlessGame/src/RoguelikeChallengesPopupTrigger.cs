/*
 * Opens the challenges popup. When the player accepts, an optional dialogue plays and then a new
 * run starts: after a one-frame wait and a fade, the run is prepared and the first room is loaded
 * with path option 0. Declining only invokes the callback.
 */
using System;
using JammerTools.Common;
using LanraRen.BakuEngine.Utils;
using LanraRen.Basics;
using LanraRen.BloodlessGame.UI;
using LanraRen.Common.UI;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
    public class RoguelikeChallengesPopupTrigger : ContextCallbackTrigger
    {
        public DialogueStarterTrigger dialogueTrigger;
        
        public override void Fire(CallbackContext context, Action callback)
        {
            var popup = Popup.Spawn<RoguelikeChallengesPopup>();

            popup.OnResult += result =>
            {
                if (!result.Accepted)
                {
                    callback?.Invoke();
                    return;
                }

                // This is a local function, so it can be added as the DialogueFinished listener or
                // called directly.
                void DoRoomStart()
                {
                    // frame delay to ensure the first dialogue call is closed
                    Wait.OneFrameThenDo(() =>
                    {
                        var runner = RoguelikeRunner.Instance;
                        MonoSingleton<FadeOutOverlay>.Instance.FadeShow(() =>
                        {
                            // PrepareRun clears the last result, activates the base challenge and
                            // the selected tiers, and prepares progression before the level
                            // changes.
                            runner.PrepareRun();

                            // The path choice is reset to the first option before the next room is
                            // picked.
                            runner.RoguelikeProgressionStatus.PathOptionSelection = 0;
                            runner.GoToNextLevel(() => {});
                        });
                    });
                }

                // The dialogue plays only when a trigger is assigned and has a node; otherwise the
                // room starts at once.
                if (dialogueTrigger != null && !string.IsNullOrEmpty(dialogueTrigger.node))
                {
                    dialogueTrigger.DialogueFinished.AddListener(DoRoomStart);
                    dialogueTrigger.Fire();

                    return;
                }

                DoRoomStart();
            };
        }
    }
}
