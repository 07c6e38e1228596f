/*
 * Non-instant result that hands itself to the current action state, which decides how to act on
 * the request; GenerateState builds the state.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public abstract class PlayerStateResultBase : ResultNodeBase
    {
        public override bool IsInstant => false;
        public abstract PlayerActionStateBase GenerateState(ActionContext context);
        public override void Run(ActionContext context)
        {
            context.actionStateMachine.CurrentState.OnActionRequest(this, context);
        }
    }
}
