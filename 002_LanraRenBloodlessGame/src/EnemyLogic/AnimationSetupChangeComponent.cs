/*
 * Switches the user's animation player to this node's animation setup and plays one clip from it
 * once. Init looks up the clip's average length for use as the step duration. Freeze pauses the
 * player only while that clip has not finished, and the finished callback sets the flag that
 * Freeze checks.
 */
using LanraRen.Common.Utils;
using System.Linq;
namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class AnimationSetupChangeComponent : HitActionStepComponentBase
    {
        private readonly AnimationSetupChangeNode node;
        private float duration;
        private bool isAnimationOver;

        public AnimationSetupChangeComponent(AnimationSetupChangeNode node)
        {
            this.node = node;
        }

        protected override void Init()
        {
            var animationId = node.clipId;
            if (!string.IsNullOrEmpty(animationId))
            {
                // First throws if no entry in the setup has this id. An empty or null id skips the
                // lookup and leaves duration at 0.
                var animEntry = node.setup.entries.First(e => e.id == animationId);
                var anim = animEntry.clip;
                duration = anim.averageDuration;
            }
        }

        public override void Begin()
        {
            step.User.Body.animationPlayer.Init(node.setup);
            PlayAnimation();
        }

        private void PlayAnimation()
        {
            step.User.Body.animationPlayer.PlayOnce(node.clipId, OnAnimationFinished);
        }

        public override void Freeze()
        {
            if (!isAnimationOver)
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
            // Null when waitForAnimation is off. Otherwise this is the length found in Init, which
            // is 0 if no clip id was set.
            if (!node.waitForAnimation) return null;
            return duration;
        }
    }
}
