/*
 * Turns a chain of action nodes in an attack graph into an NPBehave tree. BuildComboNode first
 * builds the rest of the chain behind the "next" port, which tells it whether this action is the
 * last one. It then builds this action, wraps it in the interrupt condition and the behaviours
 * decorator, and puts it in a sequence before the rest. Scores for choosing among sibling actions
 * come from the score property nodes on the "properties" port.
 */
using NPBehave;
using LanraRen.Common.Utils;
using LanraRen.Common.Xnode;
using System.Linq;
using UnityEngine;
using XNode;
using Node = NPBehave.Node;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [System.Serializable]
    public abstract class ActionNodeBase : global::XNode.Node
    {
        /// <summary>
        /// Static, so every action node shares one flag; it is raised whenever any node's
        /// _ActiveCount is written.
        /// </summary>
        public static bool _EditorRepaint = false;

        /// <summary>
        /// previous receives the link from the node before this action; every action connected to
        /// next is built and scored as one layer.
        /// </summary>
        [Input] public AttackNodeConnections.AttackConnection previous;
        [Output] public AttackNodeConnections.AttackConnection next;
        [Output] public AttackNodeConnections.AttackBehaviourConnection behaviours;
        [Output] public AttackNodeConnections.AttackPropertyConnection properties;

        private int _activeCount = 0;

        /// <summary>
        /// isLast is true when nothing is connected to this action's "next" port.
        /// </summary>
        protected abstract Node BuildIndividualNode(EnemyImpl user, bool isFirst, bool isLast);

        public virtual Node BuildComboNode(EnemyImpl user, bool isFirst)
        {
            // This recurses, because BuildBTLayer calls BuildComboNode on each connected follower,
            // so the whole tail is built before this node. A null result means nothing follows.
            var next = EnemyAttackGraphUtils.BuildBTLayer(user, GetPort("next"));
            var lastNode = next == null;
            var result = BuildIndividualNode(user, isFirst, lastNode);

            // The interrupt condition goes inside the behaviours decorator, so the behaviours wrap
            // the whole guarded action.
            result = EnemyAttackBTNodes.WrapWithBlackboardCondition(result,
                "attack-interrupt", Stops.SELF, true, true);

            result = WrapWithBehavioursDecorator(user, result);

            if (!lastNode)
            {
                // For example, A followed by B gives Sequence(A, layer for B), so B's layer only
                // starts after A succeeds.
                return new Sequence(result, next);
            }
            else
            {
                return result;
            }
        }

        private Node WrapWithBehavioursDecorator(EnemyImpl user, Node result)
        {
            var behaviours = this.GetOutputsArray<ActionBehaviourNodeBase>("behaviours");

            var behaviourDecorator = new ActionNodeDecorator(this, user, behaviours, result);
            return behaviourDecorator;
        }

        public IScoreProvider GenerateScoreProvider(EnemyImpl user, Node node)
        {
            var scoreNodes = this.GetOutputsArray<ActionScorePropertyNodeBase>(nameof(properties));

            if (!scoreNodes.Any())
            {
                // With no score property attached, the action falls back to a
                // RandomScoreProvider(1.0f).
                return new RandomScoreProvider(1.0f);
            }
            // The scores of all attached properties are added together. Each provider gets the
            // built tree node so it can read that node's blackboard.
            return new SumScoreProvider(scoreNodes.Select(s => s.CreateScoreProvider(user, node)).ToArray());
        }

        public int _ActiveCount
        {
            get { return _activeCount; }
            // Any write raises the shared repaint flag, even one that stores the same value.
            set
            {
                _EditorRepaint = true;
                _activeCount = value;
            }
        }
    }
}
