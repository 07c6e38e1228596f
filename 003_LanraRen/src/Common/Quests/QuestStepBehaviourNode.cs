/*
 * Base types for step behaviours: a behaviour node generates one runtime instance for a given step
 * instance. The generic pair ties each node type to its instance type, so the instance holds a
 * typed node together with its step.
 */
using XNode;

namespace LanraRen.Common.Quests
{
    public abstract class QuestStepBehaviourNode : Node
    {
        /// <summary>
        /// Multiple lets several steps share one behaviour node.
        /// </summary>
        [Input(connectionType = ConnectionType.Multiple)] public QuestAsset.Connections.Behaviour step;

        public abstract QuestStepBehaviourInstance GenerateInstance(QuestStepInstance step);
    }

    public abstract class QuestStepBehaviourNode<TNode, TInstance> : QuestStepBehaviourNode
        where TNode : QuestStepBehaviourNode<TNode, TInstance>
        where TInstance : QuestStepBehaviourInstance<TNode, TInstance>
    {
    }

    public abstract class QuestStepBehaviourInstance
    {
        public abstract void OnStepBegin();

        public abstract void OnStepComplete();

        /// <summary>
        /// Optional hook whose default does nothing.
        /// </summary>
        public virtual void Update() { }
    }

    public abstract class QuestStepBehaviourInstance<TNode, TInstance> : QuestStepBehaviourInstance
        where TNode : QuestStepBehaviourNode<TNode, TInstance>
        where TInstance : QuestStepBehaviourInstance<TNode, TInstance>
    {
        /// <summary>
        /// Set once in the constructor; subclasses read their node's settings and signal their step
        /// through these fields.
        /// </summary>
        protected readonly TNode node;
        protected readonly QuestStepInstance step;

        public QuestStepBehaviourInstance(QuestStepInstance step, TNode node)
        {
            this.node = node;
            this.step = step;
        }
    }
}
