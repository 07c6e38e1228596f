/*
 * Action node that forwards to another node chosen at check time. It passes its own trigger, then
 * delegates type queries, concrete resolution and checks to the link target.
 */
using System.Linq;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public abstract class PlayerLinkNodeBase : PlayerActionNodeBase
    {
        protected override void Init()
        {
            base.Init();
        }

        public abstract PlayerActionNodeBase GetLinkTarget(ActionContext context);

        public override bool HasType(ActionType t, ActionContext context) => GetLinkTarget(context).HasType(t, context);
        public override bool IsInstant(ActionContext context) => true;

        public override ConcreteActionNodeBase GetConcreteNode(ActionContext context)
        {
            return GetLinkTarget(context).GetConcreteNode(context);
        }

        public override bool Check(ActionContext context, bool isLink = false)
        {
            // The target is checked with isLink true, so its own trigger is skipped, while this
            // link's conditions are still required. A null target fails.
            if (!(isLink || Trigger.Check(context)))
                return false;
            
            var target = GetLinkTarget(context);
            if (target == null)
                return false;

            return target.Check(context, true) && Conditions.All(c => c.Check(context));
        }

        protected override void RunTriggerEffects(ActionContext context)
        {
            // Unlike concrete nodes, conditions are notified before the trigger, and the link
            // collects no costs of its own.
            foreach (var condition in Conditions)
            {
                condition.OnActionTriggered(context);
            }

            if (!context.fromLink)
                Trigger.OnTriggered(context);
        }

        public override void Run(ActionContext context)
        {
            context.actionsController.OnLinkNodeRun(this);
        }
    }
}
