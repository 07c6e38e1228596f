/*
 * Wraps another behaviour node, connected through the target output port, and holds it back. The
 * wrapped behaviour's instance is created together with this one, but its OnStepBegin only runs
 * after node.time seconds or one frame, and Update is forwarded only after that. Step completion
 * is forwarded at once.
 */
using JammerTools.Common;
using LanraRen.Common.Xnode;
using UnityEngine;
using XNode;

namespace LanraRen.Common.Quests {
public class DelayBehaviourNode : QuestStepBehaviourNode<DelayBehaviourNode,  DelayBehaviourNode.Instance> {
    public enum Mode {
        Time,
        OneFrame,
    }

    public Mode mode;

    [Output] public QuestAsset.Connections.Behaviour target;

    public float time = 1;

    public override QuestStepBehaviourInstance GenerateInstance(QuestStepInstance step) {
        return new Instance(step, this);
    }

    public class Instance : QuestStepBehaviourInstance<DelayBehaviourNode, Instance> {
        private QuestStepBehaviourInstance targetInstance;
        private bool delayOver = false;
        private bool stepCompleted = false;
        public Instance(QuestStepInstance step, DelayBehaviourNode node) : base(step, node) {
            var target = node.GetOutput<QuestStepBehaviourNode>("target");
            targetInstance = target.GenerateInstance(step);
        }

        public override void OnStepBegin() {
            stepCompleted = false;
            switch (node.mode) {
                case Mode.Time:
                    Wait.ForSecondsThenDo(node.time, OnDelayOver);
                    break;
                case Mode.OneFrame:
                    Wait.OneFrameThenDo(OnDelayOver);
                    break;
            }
        }

        void OnDelayOver() {
            // Stops a delay that ends after the step has already completed from beginning the
            // target behaviour on a finished step.
            if (stepCompleted) {
                return;
            }
            this.delayOver = true;
            targetInstance.OnStepBegin();
        }

        public override void Update() {
            if (delayOver) {
                targetInstance.Update();
            }
        }

        public override void OnStepComplete() {
            stepCompleted = true;
            targetInstance.OnStepComplete();
        }
    }
}
}
