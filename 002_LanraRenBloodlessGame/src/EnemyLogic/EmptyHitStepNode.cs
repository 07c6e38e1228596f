/*
 * A serializable step node whose default component list is either one animation component built
 * from the configured parameters or nothing, depending on the toggle.
 */
using System;
using LanraRen.BloodlessGame;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [Serializable]
    public class EmptyHitStepNode : ConcreteStepNodeBase
    {
        public bool animationEnabled = true;

        public AnimationStepComponent.Parameters animation;

        protected override HitActionStepComponentBase[] BuildDefaultComponents()
        {
            if (animationEnabled)
            {
                return new AnimationStepComponent[]
                {
                    new AnimationStepComponent(animation)
                };
            }

            // With animation disabled, the node gets an empty component array rather than null.
            return Array.Empty<HitActionStepComponentBase>();
        }
    }
}
