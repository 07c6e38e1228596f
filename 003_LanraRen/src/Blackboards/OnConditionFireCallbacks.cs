/*
 * Raises the Up or Down UnityEvent whenever the watched condition's result changes.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.Blackboards
{
    public class OnConditionFireCallbacks : ConditionListenerBase
    {
        public UnityEvent Up, Down;
        public bool ignoreDownOnFirstTime = false;

        protected override void OnIsDown(bool isFirstTime = false)
        {
            // ignoreDownOnFirstTime skips only the Down reported from Start. Up fires on the first
            // report either way.
            if (isFirstTime && ignoreDownOnFirstTime)
                return;

            Down?.Invoke();
        }


        protected override void OnIsUp(bool isFirstTime = false)
        {
            Up?.Invoke();
        }
    }
}
