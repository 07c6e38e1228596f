/*
 * Default controllable state: on each physics step it moves the body using the given movement
 * preset, the directional input and the wind, and it zeroes the velocity when the state ends.
 */
using LanraRen.Common.Movement;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public class FreeMoveState : PlayerFreeStateBase
    {
        private CharMovementPresetAsset mover;

        public FreeMoveState(CharMovementPresetAsset mover)
        {
            this.mover = mover;
        }

        protected override void Begin()
        {
            base.Begin();
            // The actions controller may be absent, in which case no notice is sent.
            if (Context.actionsController != null)
            {
                Context.actionsController.OnPlayerFree();
            }
            Context.Body.animator.SetFloat("move_speed_animation_multiplier", Context.BaseMoveAnimationSpeed);
        }

        public override void FixedUpdate()
        {
            MovementUtils.DoFixedUpdate(mover, Body, Player.DirectionInput, GetWind());
        }

        protected override void End()
        {
            base.End();
            Body.rb.velocity = Vector2.zero;
        }
    }
}
