/*
 * A quest step behaviour that finishes its step without player input. When the step begins, its
 * Instance schedules a callback after node.time seconds or after one frame, depending on mode, and
 * that callback reports the finish condition to the step.
 */
using JammerTools.Common;
using UnityEngine;

namespace LanraRen.Common.Quests {
public class AutoAdvanceBehaviourNode : QuestStepBehaviourNode<AutoAdvanceBehaviourNode,  AutoAdvanceBehaviourNode.Instance> {
    public enum Mode {
        Time,
        OneFrame,
    }

    public Mode mode;


    public float time = 1;

    public override QuestStepBehaviourInstance GenerateInstance(QuestStepInstance step) {
        return new Instance(step, this);
    }

    public class Instance : QuestStepBehaviourInstance<AutoAdvanceBehaviourNode, Instance> {
        public Instance(QuestStepInstance step, AutoAdvanceBehaviourNode node) : base(step, node) {
        }

        public override void OnStepBegin() {
            switch (node.mode) {
                case Mode.Time:
                    Wait.ForSecondsThenDo(node.time, OnTimerFinished);
                    break;
                case Mode.OneFrame:
                    Wait.OneFrameThenDo(OnTimerFinished);
                    break;
            }
        }

        /// <summary>
        /// Reports the step as finished. QuestStepInstance ignores this call if the step is no
        /// longer active or was begun as part of a skip, so a timer that fires late has no effect.
        /// </summary>
        void OnTimerFinished() {
            Debug.Log("Auto Advance - Timer Finished", node);
            step.OnFinishCondition();
        }

        public override void Update() {
        }

        public override void OnStepComplete() {
        }
    }
}
}
