/*
 * Animation step component nodes. Each passes its serialized parameters into a new component on
 * every BuildComponent call: one builds an AnimationStepComponent, the other a
 * TurnWalkAnimationComponent.
 */
using LanraRen.BloodlessGame.XNode;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [NodeSubcategory("Animation")]
    public class PlayAnimationComponentNode : SingleStepComponentNode
    {
        public AnimationStepComponent.Parameters parameters;
        protected override HitActionStepComponentBase BuildComponent()
        {
            return new AnimationStepComponent(parameters);
        }
    }

    [NodeSubcategory("Animation")]
    public class TurnWalkAnimationComponentNode : SingleStepComponentNode
    {
        public TurnWalkAnimationComponent.Parameters parameters;

        protected override HitActionStepComponentBase BuildComponent()
        {
            return new TurnWalkAnimationComponent(parameters);
        }
    }
}
