/*
 * When triggered, clears the input manager's disconnect countdown, so the disconnect trigger is
 * lowered on its next update.
 */
using JammerTools.Common;
using LanraRen.Basics;
using LanraRen.BloodlessGame.Input;
using UnityEngine;

namespace LanraRen.BloodlessGame.Input
{
    public class InputDisconnectReset : MonoTrigger
    {
        protected override void OnTriggered()
        {
            MonoSingleton<BloodlessInputManager>.Instance.ResetDisconnectTrigger();
        }
    }
}
