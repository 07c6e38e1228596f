/*
 * Keeps the player without control while an external disable is on, and resets the state once it
 * is lifted.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public class ExternalDisableState : NoControlStateBase
    {
        public override void OnExternalDisableChanged(bool value)
        {
            if(!value) ResetState();
        }
    }
}
