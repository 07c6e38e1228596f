/*
 * Ties a blackboard flag to the lifetime of a quest step. When the step begins, its instance
 * raises the flag; when the step completes, the instance lowers it. Each of these actions has its
 * own toggle on the node.
 */
using LanraRen.Blackboards;

namespace LanraRen.Common.Quests {
public class ControlFlagBehaviourNode : QuestStepBehaviourNode<ControlFlagBehaviourNode, ControlFlagBehaviourNode.Instance> {
    public FlagVariable flag;
    public bool raiseAtStart = true;
    public bool lowerAtEnd = true;

    public override QuestStepBehaviourInstance GenerateInstance(QuestStepInstance step) {
        return new Instance(step, this);
    }

    public class Instance : QuestStepBehaviourInstance<ControlFlagBehaviourNode, Instance> {
        public Instance(QuestStepInstance step, ControlFlagBehaviourNode node) : base(step, node) { }

        public override void OnStepBegin() {
            if (node.raiseAtStart) {
                node.flag.Raise();
            }
        }

        public override void OnStepComplete() {
            if (node.lowerAtEnd) {
                node.flag.Lower();
            }
        }
    }
}
}
