/*
 * Bundles the per-request state that action nodes, triggers, conditions and costs read: the
 * triggering event, the direction input and the player's controllers. activeAction and blackboard
 * read through actionsController, so it must be set before either is used.
 */
using System.Collections.Generic;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public class ActionContext
    {
        public PlayerActionNodeBase activeAction => actionsController.CurrentAction;
        public bool fromLink;
        public ActionTriggerEvent Event;

        public UnityEngine.Vector2 directionInput;
        
        public PlayerController player;
        public PlayerActionsController actionsController;
        public PlayerActionStateMachine actionStateMachine;

        public PlayerControlStateMachine controlStateMachine;
        public Dictionary<string, object> blackboard => actionsController.blackboard;
    }
}
