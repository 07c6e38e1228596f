/*
 * Starts a new run from a dialogue. It fires the assigned dialogue and, when that finishes, waits
 * one frame, fades out, prepares the run and moves to the first room with path option 0.
 */
using System;
using JammerTools.Common;
using LanraRen.BakuEngine.Utils;
using LanraRen.Basics;
using LanraRen.BloodlessGame.UI;

namespace LanraRen.BloodlessGame
{
    public class RoguelikeStarterTrigger : ContextCallbackTrigger
    {
        public DialogueStarterTrigger dialogueTrigger;
        
        public override void Fire(CallbackContext context, Action callback)
        {
            void OnDialogueFinished()
            {
                // frame delay to ensure the first dialogue call is closed
                Wait.OneFrameThenDo(() =>
                {
                    var runner = RoguelikeRunner.Instance;
                    MonoSingleton<FadeOutOverlay>.Instance.FadeShow(() =>
                    {
                        runner.PrepareRun();

                        runner.RoguelikeProgressionStatus.PathOptionSelection = 0;
                        runner.GoToNextLevel(() => {});
                    });
                });
            }
            // dialogueTrigger must be assigned, because no path starts the run without the
            // dialogue.
            dialogueTrigger.DialogueFinished.AddListener(OnDialogueFinished);
            dialogueTrigger.Fire();
        }
    }
}
