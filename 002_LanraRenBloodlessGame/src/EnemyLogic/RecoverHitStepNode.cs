/*
 * Recover step whose only default component is an animation, added when animationEnabled is set;
 * otherwise it has no components.
 */
using NPBehave;
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame.EnemyLogic {
[System.Serializable]
public class RecoverHitStepNode : ConcreteStepNodeBase {

    public bool animationEnabled;
    public AnimationStepComponent.Parameters animation;

    protected override HitActionStepComponentBase[] BuildDefaultComponents() {
        return animationEnabled ? new HitActionStepComponentBase[] { new AnimationStepComponent(animation) } : new HitActionStepComponentBase[] {};
    }
}
}
