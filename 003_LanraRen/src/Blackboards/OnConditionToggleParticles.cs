/*
 * Plays a ParticleSystem while the condition holds and stops it otherwise.
 */
using UnityEngine;

namespace LanraRen.Blackboards
{
    public class OnConditionToggleParticles: ConditionListenerBase
    {
        public ParticleSystem targetOverride;
        private ParticleSystem target;

        protected override void OnStart()
        {
            // targetOverride wins over a ParticleSystem on this GameObject. This is resolved in
            // OnStart because the base calls OnStart before the first Play or Stop.
            target = targetOverride != null ? targetOverride : GetComponent<ParticleSystem>();
            base.OnStart();
        }

        protected override void OnIsDown(bool isFirstTime = false)
        {
            target.Stop();
        }

        protected override void OnIsUp(bool isFirstTime = false)
        {
            target.Play();
        }
    }
}
