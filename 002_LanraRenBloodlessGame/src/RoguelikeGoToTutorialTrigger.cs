/*
 * When triggered, asks for confirmation in a popup. On yes, it closes the popup this object sits
 * in, plays the sound and begins the roguelike tutorial behind the default fade-out transition;
 * declining does nothing.
 */
using JammerTools.Common;
using LanraRen.Basics;
using LanraRen.Common.Audio;
using LanraRen.Common.UI;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using FMODUnity;

namespace LanraRen.BloodlessGame
{
    public class RoguelikeGoToTutorialTrigger : MonoTrigger
    {
        [EventRef] public string sfx;
        public GenericConfirmationPopup.LocalizedMesage message;

        protected override void OnTriggered()
        {
            Popup.Spawn<GenericConfirmationPopup>().Setup(
                message,
                result =>
                {
                    if (result)
                    {
                        // GetComponentInParent finds the popup that contains this trigger, so that
                        // is the popup being closed.
                        GetComponentInParent<Popup>().Close();
                        SFXHelper.PlaySound(sfx);

                        BloodlessUtils.DoDefaultFadeoutTransition(() =>
                        {
                            var runner = MonoSingleton<BloodlessGameStateManager>.Instance.Roguelike;
                            runner.TutorialRunner.BeginTutorial();
                        });
                    }
                });
        }
    }
}
