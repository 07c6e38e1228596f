/*
 * When triggered, asks for confirmation. On yes, it closes the enclosing popup, plays the sound
 * and, behind the default fade-out, resets the run and returns to the hub.
 */
using FMODUnity;
using JammerTools.Common;
using LanraRen.Basics;
using LanraRen.Common.Audio;
using LanraRen.Common.UI;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;

namespace LanraRen.BloodlessGame
{
    public class RoguelikeRetryTrigger : MonoTrigger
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
                        GetComponentInParent<Popup>().Close();
                        SFXHelper.PlaySound(sfx);

                        BloodlessUtils.DoDefaultFadeoutTransition(() =>
                        {
                            var runner = MonoSingleton<BloodlessGameStateManager>.Instance.Roguelike;
                            // ResetToHub clears inventory, economy, wardrobes, upgrades, effects
                            // and progression, loads the hub scene and saves; challenge status is
                            // not reset.
                            runner.ResetToHub();
                        });
                    }
                });
        }
    }
}
