/*
 * A reward callback that heals the player character on the context's target by a fixed amount,
 * marks the context completed and then invokes the callback.
 */
using LanraRen.BakuEngine.Utils;
using System;

namespace LanraRen.BloodlessGame
{
    public class HealPlayerRewardCallbackTrigger : ContextCallbackTrigger
    {
        public int amount = 3;

        public override void Fire(CallbackContext context, Action callback)
        {
            context.target.GetComponent<PlayerCharacter>().Health.Heal(amount);
            context.MarkCompleted();
            callback.Invoke();
        }
    }
}
