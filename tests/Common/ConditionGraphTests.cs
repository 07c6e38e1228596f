/*
 * Tests condition graph assets. A start node feeds one condition node, and the graph's Evaluate
 * returns that node's result. The cases cover And and OR logic nodes over flag nodes, some of them
 * inverted, and an equality compare over enemy rank getters. The Evaluate helper reloads the nodes
 * and graph as assets on every call, so a test can raise or lower a flag and evaluate the same
 * graph again.
 */
using System.Linq;
using LanraRen.Blackboards;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.Common.Xnode;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Common
{
    public class ConditionGraphTests : EngineTest
    {
        static FlagVariable Flag(string id)
        {
            var flag = ScriptableObject.CreateInstance<FlagVariable>();
            // Also sets scope to BlackboardScope.Game, written as its integer value because
            // JsonUtility stores enums as numbers.
            JsonUtility.FromJsonOverwrite($"{{\"_id\":\"{id}\",\"scope\":{(int)BlackboardScope.Game}}}", flag);
            return flag;
        }

        static (ConditionGraphAsset graph, LogicConditionNode logic) Graph(LogicConditionNode.Operation operation)
        {
            var graph = ScriptableObject.CreateInstance<ConditionGraphAsset>();
            var start = graph.AddNode<ConditionGraphStartNode>();
            var logic = graph.AddNode<LogicConditionNode>();
            logic.operation = operation;
            start.GetOutputPort("condition").Connect(logic.GetInputPort("value"));
            return (graph, logic);
        }

        static void Add(ConditionGraphAsset graph, LogicConditionNode logic, FlagVariable flag, bool invert = false)
        {
            var node = graph.AddNode<FlagVariableNode>();
            node.variable = flag;
            node.invert = invert;
            // Every added flag node hangs off the logic node's targets port, so a single logic
            // node can take any number of inputs.
            logic.GetOutputPort("targets").Connect(node.GetInputPort("value"));
        }

        // The graph is an asset: built here, then loaded as the game loads it.
        static bool Evaluate(ConditionGraphAsset graph)
        {
            Engine.LoadAsAssets(graph.nodes.Cast<ScriptableObject>().Append(graph).ToArray());
            return graph.Evaluate();
        }

        [Fact]
        public void C3_AndOfFlagsFlipsWhenTheFlagIsRaised()
        {
            var key = Flag("has-key");
            var (graph, and) = Graph(LogicConditionNode.Operation.And);
            Add(graph, and, key);
            Add(graph, and, Flag("gate-broken"), invert: true);

            // At first has-key is down and gate-broken is down, which the invert turns to true, so
            // And gives false. Raising has-key makes both inputs true.
            Assert.False(Evaluate(graph));
            key.Raise();
            Assert.True(Evaluate(graph));
        }

        [Fact]
        public void GetterNodesReadTheContextGivenToTheStartNode()
        {
            var graph = ScriptableObject.CreateInstance<ConditionGraphAsset>();
            var start = graph.AddNode<ConditionGraphStartNode>();
            var same = graph.AddNode<FloatCompareNode>();
            same.operation = FloatCompareNode.Comparison.Equal;
            start.GetOutputPort("condition").Connect(same.GetInputPort("value"));
            foreach (var side in new[] { "a", "b" })
            {
                var rank = graph.AddNode<EnemyRankNode>();
                rank.value = EnemyRankNode.Value.MaxActiveRank;
                same.GetOutputPort(side).Connect(rank.GetInputPort("owner"));
            }

            // Evaluated with no context, the graph is expected to throw ArgumentException. Given
            // an enemy through the start node, both sides read the same MaxActiveRank, so Equal
            // holds.
            Assert.Throws<System.ArgumentException>(() => Evaluate(graph));
            Assert.True(start.Evaluate(new EnemyImpl(null, null, null)));
        }

        [Fact]
        public void OrNeedsOneInput_EmptyAndIsTrue_EmptyOrIsFalse()
        {
            var a = Flag("a");
            var (graph, or) = Graph(LogicConditionNode.Operation.OR);
            // With no inputs, OR gives false and And gives true.
            Assert.False(Evaluate(graph));
            Assert.True(Evaluate(Graph(LogicConditionNode.Operation.And).graph));

            Add(graph, or, a);
            Add(graph, or, Flag("b"));
            // Both flags are down, so OR gives false. Raising a alone makes it true, and lowering
            // a makes it false again.
            Assert.False(Evaluate(graph));
            a.Raise();
            Assert.True(Evaluate(graph));
            a.Lower();
            Assert.False(Evaluate(graph));
        }
    }
}
