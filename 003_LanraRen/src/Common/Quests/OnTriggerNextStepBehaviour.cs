/*
 * Step behaviour that finishes its step when the chosen blackboard variable notifies its listeners
 * while the step runs.
 */
using LanraRen.Blackboards;
using LanraRen.Basics;

namespace LanraRen.Common.Quests
{
    public class OnTriggerNextStepBehaviour : QuestStepBehaviourNode<OnTriggerNextStepBehaviour, OnTriggerNextStepBehaviour.Instance>
    {
        public BlackboardVariable trigger;

        public override QuestStepBehaviourInstance GenerateInstance(QuestStepInstance step) => new Instance(step, this);

        public class Instance : QuestStepBehaviourInstance<OnTriggerNextStepBehaviour, Instance>
        {
            public Instance(QuestStepInstance step, OnTriggerNextStepBehaviour node) : base(step, node) { }

            /// <summary>
            /// The listener lives only from step begin to step complete, so changes outside the
            /// step are not heard; Fire ignores the notified value.
            /// </summary>
            public override void OnStepBegin() =>
                MonoSingleton<BlackboardManager>.Instance.AddListener(node.trigger, Fire);

            public override void OnStepComplete() =>
                MonoSingleton<BlackboardManager>.Instance.RemoveListener(node.trigger, Fire);

            private void Fire(object obj) => step.OnFinishCondition();
        }
    }
}
