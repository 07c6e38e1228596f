/*
 * On inspection, fires its trigger with a context of this object and the inspector's owner; when
 * the trigger calls back, it reports the inspection finished and decides whether the interaction
 * is complete. Completion comes always, or from a "completed" blackboard entry on the same object,
 * and raises Completed once, optionally deactivating the object.
 */
using System;
using LanraRen.BakuEngine.Utils;
using LanraRen.Blackboards;
using LanraRen.Common.ObjectInspection;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
    public class GenericInteractionInspectable : MonoInspectableBase
    {
        public Action Completed;
        
        [SerializeField] private bool alwaysCompleteOnInspect;
        [SerializeField] private bool disableOnCompleted;
        
        [SerializeReference]
        public ContextCallbackTrigger trigger;

        private bool hasCompleted;

        protected override void OnInspect(Action finished)
        {
            var context = new CallbackContext(gameObject, this.Inspector.Owner, null);

            trigger.Fire(context, () =>
            {
                finished.Invoke();

                var blackboard = GetComponent<BlackboardComponent>();
                bool? shouldComplete = false;
                if (alwaysCompleteOnInspect)
                {
                    shouldComplete = true;
                }
                else if (blackboard != null)
                {
                    // A present entry must hold a bool or the cast throws; a missing entry or a
                    // missing component counts as not complete.
                    shouldComplete = (bool) (blackboard.blackboard.ContainsKey("completed") ? blackboard["completed"] : false);
                }

                if (shouldComplete == true)
                {
                    OnComplete();
                }
            });
        }

        private void OnComplete()
        {
            // Makes Completed fire at most once, even when later inspections still find the entry
            // true.
            if (hasCompleted)
            {
                return;
            }

            hasCompleted = true;
            
            Completed?.Invoke();

            if (disableOnCompleted)
            {
                BaseGameObject.SetActive(false);
            }
        }
    }
}
