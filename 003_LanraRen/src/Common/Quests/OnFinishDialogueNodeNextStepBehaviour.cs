/*
 * Advances a quest step when a named dialogue node finishes. While the step runs, the instance
 * subscribes to DialogueManager's completion event and compares each completed node id with
 * yarnNodeID. On a match it either reports the finish condition, which moves the quest to the next
 * step, or, when skipTo names a step id, finds that step in the quest and jumps to it with SkipTo.
 */
using LanraRen.Basics;
using LanraRen.Common.Dialogue;
using LanraRen.Common.Debugging;
using UnityEngine;

namespace LanraRen.Common.Quests {
public class OnFinishDialogueNodeNextStepBehaviour : QuestStepBehaviourNode<OnFinishDialogueNodeNextStepBehaviour, OnFinishDialogueNodeNextStepBehaviour.Instance> {

    public string yarnNodeID;
    public string skipTo;

    public override QuestStepBehaviourInstance GenerateInstance(QuestStepInstance step) {
        return new Instance(step, this);
    }

    public class Instance : QuestStepBehaviourInstance<OnFinishDialogueNodeNextStepBehaviour, Instance> {
        public Instance(QuestStepInstance step, OnFinishDialogueNodeNextStepBehaviour node) : base(step, node) { }

        public override void OnStepBegin() {
            Debug.Log("Listening for Node " + node.yarnNodeID, node);
            MonoSingleton<DialogueManager>.Instance.DialogueNodeCompleted += OnNodeCompleted;
        }

        void OnNodeCompleted(string id) {
            if (id == node.yarnNodeID) {
                Debug.Log($"Triggered advance by Node {id}", node);

                // A null or empty skipTo means a plain advance. SkipTo only moves forward, so a
                // target index at or before the current step, or -1 for a step not in the array,
                // changes nothing.
                if (string.IsNullOrEmpty(node.skipTo)) {
                    step.OnFinishCondition();
                } else {
                    var target = step.quest.GetStepById(node.skipTo);
                    PnSDebugging.Assert(target != null, $"Tried to skip to node {node.skipTo}, but that's not a valid node Id in quest {step.quest.questAsset.name}", node);
                    int index = step.quest.GetStepIndex(target);
                    step.quest.SkipTo(index);
                }
            }
        }

        public override void OnStepComplete() {
            MonoSingleton<DialogueManager>.Instance.DialogueNodeCompleted -= OnNodeCompleted;
        }
    }
}
}
