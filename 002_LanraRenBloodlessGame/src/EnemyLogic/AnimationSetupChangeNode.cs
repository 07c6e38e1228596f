/*
 * A step component node that hands itself to an AnimationSetupChangeComponent, so the component
 * reads setup, clipId and waitForAnimation from this node.
 */
using LanraRen.Common.Animation;
using LanraRen.BloodlessGame.XNode;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [NodeSubcategory("Animation")]
    public class AnimationSetupChangeNode : SingleStepComponentNode
    {
        public AnimationSetup setup;
        public string clipId;
        public bool waitForAnimation = true;

        protected override HitActionStepComponentBase BuildComponent()
        {
            return new AnimationSetupChangeComponent(this);
        }
    }
}
