/*
 * Defines a quest graph step behaviour that clears the map pins of a chosen quest when its step
 * begins, through the game's map progress. The node holds the chosen quest, and each step gets its
 * own Instance that reads it.
 */
using LanraRen.Basics;
using LanraRen.Common.Quests;
using XNode;

namespace LanraRen.BloodlessGame.Quests
{
    [CreateNodeMenu("BloodlessGame/Quest Pins/Cancel Quest")]
    public class CancelQuestPinsNode : QuestStepBehaviourNode<CancelQuestPinsNode, CancelQuestPinsNode.Instance>
    {
        public QuestAsset targetQuest;

        public override QuestStepBehaviourInstance GenerateInstance(QuestStepInstance step)
        {
            return new Instance(step, this);
        }

        public class Instance : QuestStepBehaviourInstance<CancelQuestPinsNode, Instance>
        {
            public Instance(QuestStepInstance step, CancelQuestPinsNode node) : base(step, node)
            {
            }

            public override void OnStepBegin()
            {
                MonoSingleton<BloodlessGameStateManager>.Instance.MapProgress.CancelPinsOfQuest(node.targetQuest);
            }

            /// <summary>
            /// Nothing is undone on completion, so the pins stay cleared.
            /// </summary>
            public override void OnStepComplete()
            {
            }
        }
    }
}
