/*
 * Watches either a single condition or a condition tree and calls subclass hooks when the result
 * flips. Start collects the variables involved and subscribes OnVarChange to each by id. It then
 * stores the first result in a TrackedVariable whose callback is OnIsUpChanged, runs the OnStart
 * hook, and reports the starting state once with isFirstTime true. Afterwards, every watched
 * change re-runs Check and feeds the result through isUp. OnDestroy unsubscribes the same
 * variables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraRen.Basics;
using LanraRen.Basics.Utils;
using UnityEngine;

namespace LanraRen.Blackboards
{
    public abstract class ConditionListenerBase : MonoBehaviour
    {
        public enum Mode
        {
            SimpleCondition,
            Expression
        }

        public Mode mode;
        public ConditionNode expression;
        public Condition simpleCondition;

        private BlackboardVariable[] targetVariables;
        private BlackboardManager blackboardManager;
        private TrackedVariable<bool> isUp;

        /// <summary>
        /// isFirstTime is true only on the call from Start; every later call uses the default
        /// false.
        /// </summary>
        protected abstract void OnIsUp(bool isFirstTime=false);
        protected abstract void OnIsDown(bool isFirstTime=false);
        
        /// <summary>
        /// Only the structure for the current mode is refreshed, so that its check objects match
        /// their variables' types.
        /// </summary>
        private void OnValidate()
        {
            if (mode == Mode.SimpleCondition && simpleCondition != null)
            {
                simpleCondition.Refresh();
            }
            else if (mode == Mode.Expression && expression != null)
            {
                expression.Refresh();
            }
        }

        private void Start()
        {
            blackboardManager = MonoSingleton<BlackboardManager>.Instance;

            targetVariables = GetVariables();

            foreach (var v in targetVariables)
            {
                blackboardManager.AddListenerById(v.Id, OnVarChange);
            }

            isUp = new TrackedVariable<bool>(Check(), OnIsUpChanged);
            // OnStart runs before the first-time hook so subclasses can resolve what the hooks act
            // on, as OnConditionToggleParticles does.
            OnStart();
            
            if (isUp.Value)
                OnIsUp(true);
            else
                OnIsDown(true);
        }

        protected virtual void OnStart(){}

        private void OnDestroy()
        {
            // targetVariables is null when Start never ran, in which case nothing was subscribed.
            if (targetVariables == null)
                return;
            
            foreach (var v in targetVariables)
            {
                blackboardManager.RemoveListenerById(v.Id, OnVarChange);
            }
        }

        private void OnVarChange(object obj)
        {
            // Re-evaluates the whole condition on any watched change; the changed value passed in
            // is not used.
            isUp.Value = Check();
        }

        private bool Check()
        {
            return mode switch
            {
                Mode.SimpleCondition => simpleCondition.PerformCheck(),
                Mode.Expression => expression.PerformCheck(),
                _ => throw new NotImplementedException()
            };
        }

        /// <summary>
        /// Only the second argument, the new result, decides which hook is called.
        /// </summary>
        private void OnIsUpChanged(bool a, bool isUp)
        {
            if (isUp)
                OnIsUp();
            else
                OnIsDown();
        }
        
        
        /// <summary>
        /// Calls the hook for the current state even without a change, with isFirstTime false.
        /// Start must have run first so that isUp exists.
        /// </summary>
        public void ForceRetrigger()
        {
            if (isUp.Value)
                OnIsUp();
            else
                OnIsDown();
        }

        private BlackboardVariable[] GetVariables()
        {
            IEnumerable<BlackboardVariable> ret=mode switch
            {
                Mode.SimpleCondition => new [] { simpleCondition.targetVariable },
                Mode.Expression => expression.AllVariables,
                _ => throw new NotImplementedException()
            };

            // Distinct subscribes a variable used in several leaves only once. The null filter
            // drops unset leaves.
            return ret.Distinct().Where(v => v != null).ToArray();
        }
    }
}
