/*
 * Result that runs immediately and, unless triggerReset is turned off, resets the actions
 * controller right after running its action.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public abstract class InstantActionResultNode : ResultNodeBase
    {
        public bool triggerReset = true;


        public override bool IsInstant => true;

        public override void Run(ActionContext context)
        {
            RunInstantAction(context);
            if (triggerReset)
            {
                context.actionsController.Reset();
            }
        }
        protected abstract void RunInstantAction(ActionContext context);
    }
}
