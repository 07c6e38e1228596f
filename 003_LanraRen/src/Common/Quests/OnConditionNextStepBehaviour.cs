/*
 * Finishes a quest step once a blackboard condition holds. On step begin, the instance listens on
 * the BlackboardManager for changes to the condition's target variable and also checks once
 * immediately, so a condition that is already true advances the step at once. The listener is
 * removed when the step completes.
 */
using LanraRen.Basics;
using LanraRen.Blackboards;

namespace LanraRen.Common.Quests {
public class OnConditionNextStepBehaviour : QuestStepBehaviourNode<OnConditionNextStepBehaviour, OnConditionNextStepBehaviour.Instance>{

    public Condition condition;

    void OnValidate() {
        condition.Refresh();
    }
    public override QuestStepBehaviourInstance GenerateInstance(QuestStepInstance step) {
        return new Instance(step, this);
    }

    public class Instance : QuestStepBehaviourInstance<OnConditionNextStepBehaviour, Instance> {
        public Instance(QuestStepInstance step, OnConditionNextStepBehaviour node) : base(step, node) {}

        public override void OnStepBegin() {
            MonoSingleton<BlackboardManager>.Instance.AddListener(node.condition.targetVariable, Check);
            Check(node.condition.targetVariable.RawValue);
        }

        public override void OnStepComplete() {
            MonoSingleton<BlackboardManager>.Instance.RemoveListener(node.condition.targetVariable, Check);
        }

        /// <summary>
        /// The changed value passed in is not used; PerformCheck re-reads the condition itself.
        /// </summary>
        void Check(object obj) {
            if (node.condition.PerformCheck()) {
                step.OnFinishCondition();
            }
        }
    }
}
}
