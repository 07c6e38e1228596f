/*
 * Default control state; it calls ResetState whenever external disabling changes, in either
 * direction.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public class PlayerHasControlState : PlayerControlStateBase
    {

        public override void OnExternalDisableChanged(bool v)
        {
            ResetState();
        }

    }
}
