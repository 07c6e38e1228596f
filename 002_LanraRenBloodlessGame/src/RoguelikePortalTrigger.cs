/*
 * A path-choice trigger. It runs the startup actions, records this portal's index as the chosen
 * path option and then leaves through the portal. It leaves after the target's "Seiza-down"
 * animation, or, when a dialogue scene is set, after that dialogue with player control disabled.
 */
using System;
using JammerTools.Common;
using LanraRen.BakuEngine.Utils;
using LanraRen.Basics;
using LanraRen.Common.Dialogue;
using LanraRen.GameStructure;

namespace LanraRen.BloodlessGame
{
    public class RoguelikePortalTrigger : ContextCallbackTrigger
    {
        public ScenePortal portal;
        public int index;

        /// <summary>
        /// Starts as an empty delegate so Invoke works when nothing has been added.
        /// </summary>
        public Action startupTriggers = () => { };
        public string dialogueSceneId;
        
        public override void Fire(CallbackContext context, Action callback)
        {
            void Complete()
            {
                portal.FireManually();
            }

            startupTriggers.Invoke();
                
            var runner = RoguelikeRunner.Instance;
            runner.RoguelikeProgressionStatus.PathOptionSelection = index;
            
            if (string.IsNullOrEmpty(dialogueSceneId))
            {
                context.target.GetComponent<DialogueCharacter>().Animate("Seiza-down", false, true, Complete);
                return;
            }
            
            MonoScene.Current.GetSceneComponent<PlayerCharacter>().AddDisableControlCondition();
            MonoSingleton<DialogueManager>.Instance.StartChat(dialogueSceneId, Complete);
        }
    }
}
