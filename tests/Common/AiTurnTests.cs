/*
 * Tests that an action queue hands attack turns to its actors slot by slot, and that an enemy rule
 * table picks movement and action styles. The helpers build a setup graph from nodes and load it
 * through Engine.LoadAsAssets as the game loads assets. They then create a queue and its actors,
 * and step the engine once before and once after every actor requests an action. Each test
 * therefore starts with all requests placed. Time then moves on through Run and Engine.Step, and
 * Turns reads IsMyTurnToAttack for each actor in creation order.
 */
using System.Linq;
using LanraRen.Blackboards;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.Common.AI;
using LanraRen.Common.Movement;
using LanraRen.Common.Xnode;
using UnityEngine;
using XNode;
using Xunit;

namespace LanraRen.Tests.Common
{
    public class AiTurnTests : EngineTest
    {
        static FlagVariable Flag(string id)
        {
            var flag = ScriptableObject.CreateInstance<FlagVariable>();
            // Writes the id into the serialized _id field through JsonUtility, the route a loaded
            // asset's data takes. Unlike the helper in ConditionGraphTests, no scope is set.
            JsonUtility.FromJsonOverwrite($"{{\"_id\":\"{id}\"}}", flag);
            return flag;
        }

        static FlagVariableNode FlagNode(NodeGraph graph, FlagVariable flag, bool invert = false)
        {
            var node = graph.AddNode<FlagVariableNode>();
            node.variable = flag;
            node.invert = invert;
            return node;
        }

        // The graph is an asset: built here, then loaded as the game loads it.
        static ActionQueueSetup QueueSetup(int slots, FlagVariable block = null)
        {
            var graph = ScriptableObject.CreateInstance<ActionQueueSetup>();
            var setup = graph.AddNode<ActionQueueSetupNode>();
            setup.slotCount = slots;
            // Every setup gets a context node and a constant score node. A block flag is wired
            // only when one is passed, so QueueSetup(1) has no block condition at all.
            setup.GetOutputPort("contextGetter").Connect(graph.AddNode<BasicGameObjectContextNode>().GetInputPort("contextGetter"));
            setup.GetOutputPort("scoreFunction").Connect(graph.AddNode<FloatConstantNode>().GetInputPort("owner"));
            if (block != null) setup.GetOutputPort("blockCondition").Connect(FlagNode(graph, block).GetInputPort("value"));
            // The nodes are loaded together with their graph, so the setup the queue reads is the
            // loaded asset.
            Engine.LoadAsAssets(graph.nodes.Cast<ScriptableObject>().Append(graph).ToArray());
            return graph;
        }

        static (ActionQueue, ActionQueueActor[]) Queue(int actors, ActionQueueSetup setup)
        {
            var queue = new GameObject("Queue").AddComponent<ActionQueue>();
            queue.setup = setup;
            // Actor i is named "Enemy i" and keeps index i, so index 0 is the first to request and
            // Turns reports in this order.
            var all = Enumerable.Range(0, actors).Select(i => new GameObject("Enemy " + i).AddComponent<ActionQueueActor>()).ToArray();
            Engine.Step();
            foreach (var actor in all) actor.RequestAction();
            Engine.Step();
            return (queue, all);
        }

        static bool[] Turns(ActionQueueActor[] actors) => actors.Select(a => a.IsMyTurnToAttack).ToArray();

        static RuleNode Rule(EnemyAIRuleset table, float order, BooleanNode condition, params ResultNode[] results)
        {
            var rule = table.AddNode<RuleNode>();
            rule.position = new Vector2(0, order);
            // Every rule hangs off the table's first RulesTableBaseNode. The order argument is
            // stored only as the node's y position.
            table.nodes.OfType<RulesTableBaseNode>().First().GetOutputPort("rules").Connect(rule.GetInputPort("owner"));
            rule.GetOutputPort("condition").Connect(condition.GetInputPort("value"));
            foreach (var result in results) rule.GetOutputPort("results").Connect(result.GetInputPort("owner"));
            return rule;
        }

        [Fact]
        public void C13_OneSlotPassesToTheNextActorAfterActionAndInterval_RulesPickByLayer()
        {
            var (queue, actors) = Queue(3, QueueSetup(1));
            Engine.Step();
            // With one slot and three requesters, only the first actor holds a turn.
            Assert.Equal(new[] { true, false, false }, Turns(actors));

            actors[0].OnActionStart();
            Engine.Step();
            Assert.True(queue.IsBlocked);
            actors[0].OnActionOver();
            // After actor 0's action ends, nobody holds a turn at 0.4 s, and actor 1 has it by 0.6
            // s. The hand-over wait is therefore expected to end after 0.4 s and no later than 0.6
            // s.
            Run(0.4f);
            Assert.Equal(new[] { false, false, false }, Turns(actors));
            Run(0.2f);
            Assert.Equal(new[] { false, true, false }, Turns(actors));

            var alert = Flag("alert");
            var table = ScriptableObject.CreateInstance<EnemyAIRuleset>();
            table.AddNode<RulesTableBaseNode>();
            var chase = ScriptableObject.CreateInstance<FlockingFollow>();
            var wander = ScriptableObject.CreateInstance<FlockingFollow>();
            var aggressive = ScriptableObject.CreateInstance<EnemyActionStyle>();
            var chaseResult = table.AddNode<MovementStyleResultNode>();
            var wanderResult = table.AddNode<MovementStyleResultNode>();
            var attackResult = table.AddNode<ActionStyleResultNode>();
            (chaseResult.movementStyle, wanderResult.movementStyle, attackResult.actionStyle) = (chase, wander, aggressive);
            // Rule 0 fires when alert is raised and gives chase plus the aggressive action style.
            // Rule 1 fires while calm is not raised, because it is inverted, and gives wander
            // only.
            Rule(table, 0, FlagNode(table, alert), chaseResult, attackResult);
            Rule(table, 1, FlagNode(table, Flag("calm"), invert: true), wanderResult);
            Engine.LoadAsAssets(table.nodes.Cast<ScriptableObject>().Append(table).ToArray());
            var selector = new EnemyAIStyleSelector(table, new EnemyImpl(null, null, null), null, null);

            // Neither flag is raised, so only rule 1 holds: wander with no action style. Refresh
            // returns true because the chosen styles changed.
            Assert.True(selector.Refresh());
            Assert.Same(wander, selector.MovementStyle);
            Assert.Null(selector.ActionStyle);
            alert.Raise();
            // With alert raised both rules hold, and rule 0's chase and aggressive styles are
            // expected to win. A second Refresh with nothing changed returns false.
            Assert.True(selector.Refresh());
            Assert.Same(chase, selector.MovementStyle);
            Assert.Same(aggressive, selector.ActionStyle);
            Assert.False(selector.Refresh());
        }

        [Fact]
        public void CancelWaitsLongerThanPerform_AndABlockConditionHoldsEveryTurn()
        {
            var hold = Flag("hold");
            var (queue, actors) = Queue(2, QueueSetup(1, hold));
            actors[0].OnActionStart();
            actors[0].OnActionCanceled();
            // After a canceled action there is still no turn at 1.0 s, and actor 1 has it by 1.3
            // s. That is longer than the 0.6 s after a finished action in the test above.
            Run(1.0f);
            Assert.Equal(new[] { false, false }, Turns(actors));
            Run(0.3f);
            Assert.Equal(new[] { false, true }, Turns(actors));

            hold.Raise();
            Engine.Step();
            Assert.True(queue.IsBlocked);
            Assert.Equal(new[] { false, false }, Turns(actors));
            // The raised hold flag blocks the queue: IsMyTurnToAttack reads false for everyone,
            // yet actor 1 still holds its turn according to IsInTurn.
            Assert.True(queue.IsInTurn(actors[1]));
        }

        [Fact]
        public void RemovingAWaitingHolderFreesItsSlot_TwoSlotsServeTwoActors()
        {
            var (queue, actors) = Queue(3, QueueSetup(2));
            Assert.Equal(new[] { true, true, false }, Turns(actors));

            // Actor 0 never acted. Dropping its request frees its slot within a single step, with
            // no wait, and actor 2 takes the slot.
            actors[0].StopActionRequest();
            Engine.Step();
            Assert.Equal(new[] { false, true, true }, Turns(actors));
            Assert.False(actors[0].ActionRequested);
        }
    }
}
