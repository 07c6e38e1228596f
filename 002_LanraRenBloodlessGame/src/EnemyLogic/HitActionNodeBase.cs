/*
 * Builds the tree for a hit action from the chain of step nodes behind its "steps" port. Each step
 * contributes tree nodes, plus extra components from ExtraStepBehavioursPropertyNodeBase
 * properties, and the resulting sequence is wrapped in standard behaviour using the graph start
 * node's range. When it is the first action, it also gets a shove variant unless a
 * ShoveDisablePropertyNode is attached.
 */
using NPBehave;
using LanraRen.Common.Xnode;
using System.Collections.Generic;
using System.Linq;
using XNode;
using Node = NPBehave.Node;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [NodeTint("#5b3a3b")]
    public class HitActionNodeBase : ActionNodeBase
    {
        /// <summary>
        /// The Override connection type keeps at most one connection on this port.
        /// </summary>
        [Output(connectionType = ConnectionType.Override)] public AttackNodeConnections.AttackStepConnection steps;

        protected override Node BuildIndividualNode(EnemyImpl user, bool isFirst, bool isLast)
        {
            // Only the first action of a chain gets the shove alternative. The regular tree is
            // built with getInRange true and the shove tree with false.
            if (isFirst && !CheckShoveDisable())
            {
                var regularAttack = BuildHit(user, isFirst, isLast);
                var shoveAttack = BuildHit(user, false, isLast);

                return EnemyAttackGraphUtils.WrapWithShove(user, regularAttack, shoveAttack);
            }
            else
            {
                return BuildHit(user, isFirst, isLast);
            }
        }

        private Node BuildHit(EnemyImpl user, bool getInRange, bool isLast)
        {
            var nodes = GetStepNodes();
            // This is lazy, so each step that enumerates it rebuilds the extra components fresh.
            var extraBehaviourNodes = GetExtraBehaviourNodes().Select(n => (n.stepIndex, n.BuildComponents()));
            // A running count of tree nodes emitted by earlier steps. For example, if the first
            // step yields 3 nodes, the second step receives 3. ToArray forces a single in-order
            // pass, which this counter depends on.
            int passedOrdinals = 0;
            var behaviourTree = new Sequence(nodes.SelectMany(s =>
            {
                var stepNodes = s.BuildStepTreeNodes(this, user, extraBehaviourNodes, passedOrdinals).ToArray();
                passedOrdinals += stepNodes.Count();

                return stepNodes;
            }).ToArray());

            // The owning graph must be an EnemyAttackGraph, because its start node supplies the
            // range and tolerance.
            var graph = this.graph as EnemyAttackGraph;

            return EnemyAttackBTNodes.WrapWithStandardBehaviour(behaviourTree, user, isLast, getInRange,
                graph.start.range, graph.start.rangeTolerance);
        }

        private IEnumerable<ExtraStepBehavioursPropertyNodeBase> GetExtraBehaviourNodes()
        {
            return this.GetOutputsEnumerable<ExtraStepBehavioursPropertyNodeBase>(nameof(properties));
        }

        private HitActionStepNodeBase[] GetStepNodes()
        {
            // Follows the step nodes from the steps port through each step's "nextStep" port.
            var result = this.GetPath<HitActionStepNodeBase>("nextStep", nameof(steps));
            return result;
        }

        private bool CheckShoveDisable()
        {
            // The mere presence of this property disables the shove variant.
            return this.GetOutput<ShoveDisablePropertyNode>("properties") != null;
        }
    }
}
