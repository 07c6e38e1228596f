/*
 * Step behaviour that opens an instruction popup filled with copies of the configured objects and
 * finishes the step once that popup is closed.
 */
using UnityEngine;
using XNode;
using Node = XNode.Node;

namespace LanraRen.Common.Quests
{
    public class OpenInstructionPopup : QuestStepBehaviourNode<OpenInstructionPopup, OpenInstructionPopup.Instance>
    {
        public GameObject[] content;

        public override QuestStepBehaviourInstance GenerateInstance(QuestStepInstance step) => new Instance(step, this);

        public class Instance : QuestStepBehaviourInstance<OpenInstructionPopup, Instance>
        {
            private InstructionPopup popup;

            public Instance(QuestStepInstance step, OpenInstructionPopup node) : base(step, node) { }

            public override void OnStepBegin()
            {
                popup = UI.Popup.Spawn<InstructionPopup>();

                // Each object is instantiated as a child of the popup's content transform, in
                // array order.
                foreach (GameObject c in node.content) 
                    Object.Instantiate(c, popup.content);

                popup.Closed += OnClose;
            }

            private void OnClose()
            {
                // Cleared first so that OnStepComplete, if it runs afterwards, does not close a
                // popup that is already closed.
                popup = null;
                step.OnFinishCondition();
            }

            public override void OnStepComplete()
            {
                if (popup != null)
                    popup.Close();
            }
        }
    }
}
