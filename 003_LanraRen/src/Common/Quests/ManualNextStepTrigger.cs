/*
 * Lets code advance a step on demand. Fire on the node raises Fired, and each instance subscribed
 * between its step's begin and complete reports the finish condition. QuestStepInstance can also
 * call an instance's Fire directly.
 */
using System;

namespace LanraRen.Common.Quests {
public class ManualNextStepTrigger : QuestStepBehaviourNode<ManualNextStepTrigger, ManualNextStepTrigger.Instance> {

    public event System.Action Fired;

    public override QuestStepBehaviourInstance GenerateInstance(QuestStepInstance step) {
        return new Instance(step, this);
    }

    public void Fire() {
        Fired?.Invoke();
    }

    public class Instance : QuestStepBehaviourInstance<ManualNextStepTrigger, Instance> {
        public Instance(QuestStepInstance step, ManualNextStepTrigger node) : base(step, node) { }

        public override void OnStepBegin() {
            node.Fired += Fire;
        }

        public override void OnStepComplete() {
            node.Fired -= Fire;
        }

        public void Fire() {
            step.OnFinishCondition();
        }
    }
}
}
