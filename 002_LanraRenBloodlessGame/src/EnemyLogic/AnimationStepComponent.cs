/*
 * Plays a named animation on the user's body, once or looped, after an optional delay counted from
 * the step start. Begin plays it at once only when startDelay is exactly 0. Otherwise Update
 * starts it on the first frame where elapsed time reaches the delay. The finished callback marks
 * it over, which ends LockingStep when waitForAnimation is set. CalculateDuration adds the delay
 * to the length that Init asked the player for.
 */
using LanraRen.Common.Xnode;
using System;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class AnimationStepComponent : HitActionStepComponentBase
    {
        [Serializable]
        public class Parameters
        {
            public float startDelay;
            public bool waitForAnimation;
            public bool loop;

            [FromIdSet]
            public string animation;
        }

        private Parameters parameters;
        private float duration;
        private bool isAnimationOver;
        private bool hasAnimationStarted;

        /// <summary>
        /// With waitForAnimation off this is always false; otherwise it stays true until the
        /// finished callback fires.
        /// </summary>
        public override bool LockingStep => parameters.waitForAnimation && !isAnimationOver;

        public AnimationStepComponent(Parameters parameters)
        {
            this.parameters = parameters;
        }

        protected override void Init()
        {
            var animationId = parameters.animation;
            if (!string.IsNullOrEmpty(animationId))
            {
                duration = step.User.Body.animationPlayer.GetDuration(animationId);
            }
        }

        public override void Begin()
        {
            if (parameters.startDelay == 0f)
            {
                PlayAnimation();
            }
        }

        public override void Update()
        {
            // hasAnimationStarted keeps this from replaying every frame. With a delay of 0, Begin
            // has already set it.
            if (!hasAnimationStarted && step.ElapsedSeconds >= parameters.startDelay)
            {
                PlayAnimation();
            }
        }

        private void PlayAnimation()
        {
            hasAnimationStarted = true;

            if (!parameters.loop)
            {
                step.User.Body.animationPlayer.PlayOnce(parameters.animation, OnAnimationFinished);
            }
            else
            {
                step.User.Body.animationPlayer.PlayLooped(parameters.animation, OnAnimationFinished);
            }
        }

        public override void Freeze()
        {
            // Nothing is paused before the clip starts. A one-shot clip is paused only if it has
            // not finished, but a looped clip is paused even after isAnimationOver is set.
            if (hasAnimationStarted && (!isAnimationOver || parameters.loop))
            {
                step.User.Body.animationPlayer.Pause();
            }
        }

        private void OnAnimationFinished()
        {
            isAnimationOver = true;
        }

        public override float? CalculateDuration()
        {
            if (!parameters.waitForAnimation) return null;

            // Example: a 1.2 s clip with startDelay 0.3 gives 1.5 s.
            return duration + parameters.startDelay;
        }
    }
}
