/*
 * Quits the application when triggered, either at once or, if requireConfirmation is set, only
 * after the player accepts a confirmation popup showing the configured message.
 */
using JammerTools.Common;
using LanraRen.Common.UI;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
    public class ApplicationQuitTrigger : MonoTrigger
    {
        // PARAMETERS
        public bool requireConfirmation = true;
        public GenericConfirmationPopup.LocalizedMesage message;

        //ACTION
        protected override void OnTriggered()
        {
            if (!requireConfirmation)
            {
                Application.Quit();
            }
            else
            {
                Popup.Spawn<GenericConfirmationPopup>().Setup(message, result =>
                {
                    // A false result (cancel) leaves the game running.
                    if (result)
                        Application.Quit();
                });
            }
        }
    }
}
