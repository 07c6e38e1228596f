/*
 * Callback trigger that invokes an inspector-set UnityEvent at once, then calls the callback
 * immediately when extraWait is exactly 0, otherwise after that many seconds through Wait.
 */
using System;
using LanraRen.BakuEngine.Utils;
using UnityEngine;
using UnityEngine.Events;
using JammerTools.Common;

namespace LanraRen.BloodlessGame
{
    public class InstantUnityEventCallbackTrigger : ContextCallbackTrigger
    {
        public UnityEvent onTrigger;
        public float extraWait;
        
        public override void Fire(CallbackContext context, Action callback)
        {
            onTrigger.Invoke();
            if (extraWait == 0)
            {
                callback.Invoke();
            }
            else
            {
                Wait.ForSecondsThenDo(extraWait, callback);
            }
        }
    }
}
