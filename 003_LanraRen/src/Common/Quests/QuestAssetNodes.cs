/*
 * Defines the quest graph: a required base node with quest settings, a chain of step nodes joined
 * by their next ports, and behaviour nodes attached to each step. QuestAsset turns that chain into
 * a QuestInstance by walking the path from the base node and generating one step instance per
 * node, in order. It also raises and lowers the quest's flags at start, finish and skip, while the
 * empty Connections classes serve only as port types.
 */
using System.Linq;
using LanraRen.Blackboards;
using LanraRen.Common.Quests.Achievements;
using LanraRen.Common.Xnode;
using UnityEngine;
using XNode;
using Node = XNode.Node;

namespace LanraRen.Common.Quests
{
    public class QuestBaseNode : Node
    {
        /// <summary>
        /// Override keeps at most one outgoing link, so the quest has a single first step.
        /// </summary>
        [Output(connectionType = ConnectionType.Override)] public QuestAsset.Connections.Step next;
        public string Id;

        public bool isSide;
        public bool repeatable;
        public FlagVariable[] flagsToRaiseDuring;
        public FlagVariable[] flagsToRaiseAfter;
        public AchievementNode questAchievement;
    }
    
    public class QuestStepNode : Node
    {
        [Input(connectionType = ConnectionType.Override)] public QuestAsset.Connections.Step previous;
        [Output(connectionType = ConnectionType.Override)] public QuestAsset.Connections.Step next;

        /// <summary>
        /// Multiple lets one step drive any number of behaviour nodes; Never hides a value field
        /// for this port.
        /// </summary>
        [Output(connectionType = ConnectionType.Multiple, backingValue = ShowBackingValue.Never)]
        public QuestAsset.Connections.Behaviour behaviours;

        public AchievementNode achievement;
        public string id;

        public string Id => id;
        public QuestAsset questAsset => (QuestAsset) graph;

        private void OnValidate()
        {
            if(!this.IsNodeOpenInEditor()) return;
            // Steps without an id keep whatever name they already have.
            if (string.IsNullOrEmpty(id)) return;
            
            string targetName = "Quest Step - " + id;
            if (name != targetName)
                name = targetName;
        }

        public QuestStepInstance GenerateInstance() => new QuestStepInstance(this);

        public QuestStepBehaviourNode[] GetBehaviours() => this.GetOutputsArray<QuestStepBehaviourNode>(nameof(behaviours));

        public event System.Action ManualAdvanceTriggered; 
        public void FireAdvanceTrigger()
        {
            ManualAdvanceTriggered?.Invoke();
            this.GetOutput<ManualNextStepTrigger>(nameof(behaviours));
        }
    }

    [NodeGraph.RequireNode(typeof(QuestBaseNode))]
    [CreateAssetMenu(menuName = "Common/Quests/Quest Asset")]
    public class QuestAsset : NodeGraph
    {
        /// <summary>
        /// Set in OnEnable; Info, Id, IsRepeatable and isSideQuest all read through it.
        /// </summary>
        QuestBaseNode baseNode;
        public bool IsRepeatable => Info.repeatable;
        public QuestBaseNode Info => baseNode;
        public string Id => Info.Id;
        public bool isSideQuest => baseNode.isSide;

        [SerializeField]
        private string _guid;
        public string GUID => _guid;

        private void OnEnable() => baseNode = this.SetupStartingNode<QuestBaseNode>();

        private void OnValidate() => UpdateGUID();

        protected void UpdateGUID() => Ids.AssetId.TryGetAssetGUID(this, ref _guid);

        public QuestInstance GenerateInstance(QuestRunner questRunner)
        {
            // Step order follows the next links from the base node, not the order of nodes in the
            // graph.
            QuestStepInstance[] steps = baseNode.GetPath<QuestStepNode>("next").Select(s => s.GenerateInstance()).ToArray();
            
            return new QuestInstance(this, steps, questRunner);
        }

        public void OnStarted()
        {
            foreach (FlagVariable flag in baseNode.flagsToRaiseDuring)
                flag.Raise();
        }

        /// <summary>
        /// Flags only in the during list are lowered and flags only in the after list are raised,
        /// while a flag in both lists stays raised from OnStarted. Example: during {A, B} and after
        /// {B, C} lowers A and raises C.
        /// </summary>
        public void OnFinished()
        {
            foreach (FlagVariable flag in baseNode.flagsToRaiseDuring.Except(baseNode.flagsToRaiseAfter))
                flag.Lower();
            foreach (FlagVariable flag in baseNode.flagsToRaiseAfter.Except(baseNode.flagsToRaiseDuring))
                flag.Raise();
        }

        /// <summary>
        /// Skipping raises the after flags and leaves the during list alone.
        /// </summary>
        public void OnSkipped()
        {
            foreach (FlagVariable flag in baseNode.flagsToRaiseAfter)
                flag.Raise();
        }

        public int StepCount() => baseNode.GetPath<QuestStepNode>("next").Length;

        /// <summary>
        /// Covers every step node in the graph, whether or not it is linked into the chain.
        /// </summary>
        public string[] FindStepIds() => nodes.OfType<QuestStepNode>().Select(q => q.Id).ToArray();

        public QuestStepNode GetNode(string targetNodeId) =>
            nodes.OfType<QuestStepNode>().FirstOrDefault(q => q.Id == targetNodeId);

        public class Connections
        {
            [System.Serializable]
            public class Step
            {
            }

            [System.Serializable]
            public class Behaviour
            {
            }
        }
    }
}
