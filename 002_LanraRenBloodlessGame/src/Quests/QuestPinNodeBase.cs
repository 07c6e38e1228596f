/*
 * Base for quest step nodes that show or hide a map pin. When a step begins, its Instance runs
 * startAction, and when the step completes it runs endAction; each action goes to the game's map
 * progress. Subclasses only supply the pin ID.
 */
using System;
using LanraRen.Common.Quests;
using LanraRen.Basics;
using XNode;

namespace LanraRen.BloodlessGame.Quests
{
    public abstract class QuestPinNodeBase : QuestStepBehaviourNode<QuestPinNodeBase, QuestPinNodeBase.Instance>
    {
        public enum Action
        {
            None,
            Activate,
            Deactivate, 
        }

        public Action startAction = Action.Activate;
        /// <summary>
        /// This is None by default, since None is the enum's first member, so a pin stays up after
        /// its step completes unless this is set.
        /// </summary>
        public Action endAction;
        public bool isStart;

        public abstract string ID { get; }

        public override QuestStepBehaviourInstance GenerateInstance(QuestStepInstance step)
        {
            return new Instance(step, this);
        }

        public class Instance : QuestStepBehaviourInstance<QuestPinNodeBase, Instance>
        {
            public Instance(QuestStepInstance step, QuestPinNodeBase node) : base(step, node)
            {
            }

            public override void OnStepBegin()
            {
                RunAction(node.startAction);
            }

            public override void OnStepComplete()
            {
                RunAction(node.endAction);
            }

            private void RunAction(Action action)
            {
                switch (action)
                {
                    case Action.None:
                        break;
                    case Action.Activate:
                        // Activation is keyed by the quest's GUID and carries the subclass pin ID,
                        // the side-quest flag and isStart.
                        MonoSingleton<BloodlessGameStateManager>.Instance.MapProgress.SetQuestPin(step.node.questAsset.GUID, node.ID, step.node.questAsset.isSideQuest, node.isStart);
                        break;
                    case Action.Deactivate:
                        // Deactivation passes only the quest GUID, not the node's pin ID.
                        MonoSingleton<BloodlessGameStateManager>.Instance.MapProgress.DisableQuestPin(step.node.questAsset.GUID);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(action), action, null);
                }
            }
        }
    }
}
