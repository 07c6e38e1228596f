/*
 * Concrete action triggered by polling a referenced input action instead of inspecting
 * ActionContext.Event.
 */
using System;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Common.Xnode;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;
using XNode;
using Object = UnityEngine.Object;


namespace LanraRen.BloodlessGame.PlayerLogic
{
    public class DirectInputActionNode : ConcreteActionNodeBase
    {
        /// <summary>
        /// FormerlySerializedAs lets data serialized under the field name a load into inputAction.
        /// </summary>
        [FormerlySerializedAs("a")]
        public InputActionReference inputAction;

        protected override IActionTrigger BuildTrigger()
        {
            return new ActionTrigger(this);
        }

        private class ActionTrigger : IActionTrigger
        {
            private DirectInputActionNode node;
            public ActionTrigger(DirectInputActionNode node)
            {
                this.node = node;
            }

            public bool Check(ActionContext context)
            {
                // True only in the frame the referenced action was performed, whatever event is in
                // the context.
                return this.node.inputAction.action.WasPerformedThisFrame();
            }

            public void OnTriggered(ActionContext context)
            {
                
            }
        }
    }
}
