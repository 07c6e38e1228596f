/*
 * Event types that can start an action, held in ActionContext.Event; triggers deriving from
 * ActionTriggerBase<T> choose the ones they react to by type. ActionFinishedEvent carries no data.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public abstract class ActionTriggerEvent{}
    
    public class InputTriggerEvent : ActionTriggerEvent 
    {
        public ComboInput input;
    }

    public class ReleaseChargeEvent : ActionTriggerEvent
    {
        public InputCommand input;
        public float charge;
    }
    
    public class ActionFinishedEvent : ActionTriggerEvent { }

    public class DirectInputEvent : ActionTriggerEvent
    {
        public InputAction.CallbackContext context;
    }
}
