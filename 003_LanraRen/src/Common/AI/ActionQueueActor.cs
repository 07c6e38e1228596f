/*
 * Gives one actor its side of an action queue: RequestAction enqueues it, IsMyTurnToAttack reports
 * whether it may act, and OnActionStart followed by OnActionOver or OnActionCanceled reports the
 * action, each forwarding to the queue. Finishing or canceling also records LastActionTime, which
 * score nodes can read. A queue change requested while acting is held in nextActionQueue and
 * applied only when the action ends. If no queue was set before Start, the first ActionQueue found
 * in the scene is used.
 */
using UnityEngine;

namespace LanraRen.Common.AI
{
    public class ActionQueueActor : MonoBehaviour
    {
        public float LastActionTime { get; private set; }

        public object ActorObject { get; private set; }

        private bool isActing = false;
        
        private ActionQueue actionQueue;

        private ActionQueue nextActionQueue;

        public void StopActionRequest()
        {
            ActiveActionQueue.Remove(this);
            ActionRequested = false;
        }

        public void RequestAction()
        {
            ActiveActionQueue.Enqueue(this);
            ActionRequested = true;
        }

        public void OnActionStart()
        {
            isActing = true;
            ActiveActionQueue.OnActionStart(this);
        }

        public void OnActionCanceled()
        {
            LastActionTime = Time.time;
            ActiveActionQueue.OnActionCanceled(this);
            isActing = false;
            OnNotActing();
        }
        
        public void OnActionOver()
        {
            LastActionTime = Time.time;
            ActiveActionQueue.OnActionPerformed(this);
            isActing = false;
            OnNotActing();
        }

        private void OnNotActing()
        {
            ActionRequested = false;
            // The actor leaves its old queue but is not enqueued in the new one; ActionRequested
            // is already false, so it must request again.
            if (nextActionQueue != null && nextActionQueue != actionQueue)
            {
                actionQueue?.Remove(this);
                actionQueue = nextActionQueue;
            }

            nextActionQueue = null;
        }

        /// <summary>
        /// Both conditions are needed: holding a slot is not enough while the queue is blocked.
        /// </summary>
        public bool IsMyTurnToAttack => !ActiveActionQueue.IsBlocked && ActiveActionQueue.IsInTurn(this);

        public ActionQueue ActiveActionQueue => actionQueue;
        public bool ActionRequested { get; private set; }

        public void SetActionQueue(ActionQueue value)
        {
            if (isActing)
            {
                // Only the last queue set during an action is applied.
                nextActionQueue = value;
                return;
            }
            if (actionQueue != value)
            {
                // Only a requesting actor has an entry to remove from the old queue.
                if (ActionRequested)
                {
                    ActionRequested = false;
                    actionQueue?.Remove(this);
                }
                actionQueue = value;
            }
        }

        private void Start()
        {
            if (ActiveActionQueue == null)
                TryFindActionQueue();
        }

        private void TryFindActionQueue()
        {
            actionQueue = GameObject.FindObjectOfType<ActionQueue>();
        }

        public void RegisterActorObject(object actorScript)
        {
            ActorObject = actorScript;
        }
    }
}
