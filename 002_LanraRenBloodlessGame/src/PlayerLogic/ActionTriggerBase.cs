/*
 * Defines a graph node that builds a runtime trigger, and a typed trigger base that reacts only
 * when the context's event is of type T.
 */
using XNode;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public abstract class ActionTriggerNodeBase : Node
    {
        [Input]
        public PlayerActionSetGraph.Connections.Trigger trigger;

        public abstract IActionTrigger BuildTrigger();
    }

    public abstract class ActionTriggerBase<T> : IActionTrigger where T : ActionTriggerEvent
    {
        public bool Check(ActionContext context) => context.Event is T && Check(context, (T) (object) context.Event);
        /// <summary>
        /// Casts without a type test, so call it only after Check passed for the same event; any
        /// other event type throws InvalidCastException.
        /// </summary>
        public void OnTriggered(ActionContext context) => OnTriggered(context, (T) (object) context.Event);
        
        protected abstract bool Check(ActionContext context, T t); 
        protected abstract void OnTriggered(ActionContext context, T @event);
        
    }
}
