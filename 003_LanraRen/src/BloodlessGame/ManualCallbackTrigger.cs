/*
 * Callback trigger built in code around a plain Action: Fire runs that action, then calls the
 * callback at once when extraWait is 0 or after extraWait seconds otherwise.
 */
using System;
using LanraRen.BakuEngine.Utils;
using JammerTools.Common;

namespace LanraRen.BloodlessGame
{
    public class ManualCallbackTrigger : ContextCallbackTrigger
    {
        private Action onTrigger;
        private float extraWait;

        public ManualCallbackTrigger(Action onTrigger, float extraWait = 0)
        {
            this.onTrigger = onTrigger;
            this.extraWait = extraWait;
        }
        
        public override void Fire(CallbackContext context, Action callback)
        {
            // A null action given to the constructor throws here.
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
