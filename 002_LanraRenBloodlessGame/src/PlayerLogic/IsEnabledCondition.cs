/*
 * Condition that passes only while the actions controller reports the target's concrete node as
 * enabled. A link target is resolved on each check using the current context, and triggering does
 * nothing.
 */
using LanraRen.BloodlessGame.PlayerLogic;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public class IsEnabledCondition : IActionCondition
    {
        private PlayerActionNodeBase target;

        public IsEnabledCondition(PlayerActionNodeBase target)
        {
            this.target = target;
        }

        public bool Check(ActionContext context)
        {
            return context.actionsController.IsActionEnabled(target.GetConcreteNode(context));
        }

        public void OnActionTriggered(ActionContext context) { } 
        
    }

}
