/*
 * Base for states that take control away. Begin reports the loss of control and stops the body;
 * End restores control and clears buffered input, so presses made in the meantime are not
 * replayed.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public abstract class NoControlStateBase : PlayerControlStateBase
    {
        protected override void Begin()
        {
            Context.OnHasControlChanged(false);
            Body.rb.velocity = Vector2.zero;
        }

        protected override void End()
        {
            Context.OnHasControlChanged(true);
            Body.inputRunner.ClearBuffer();
        }

        public override void OnExternalDisableChanged(bool v)
        {
        }
    }
}
