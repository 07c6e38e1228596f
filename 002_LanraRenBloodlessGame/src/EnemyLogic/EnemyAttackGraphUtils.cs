/*
 * Builds NPBehave layers from the attack graph's ports. BuildBTLayer turns every action connected
 * to a port into a tree plus a score provider, lets ScoreSelectNode choose among them by score,
 * and falls back to FinishAction. ActionNodeBase.BuildComboNode calls back into BuildBTLayer for
 * its "next" port, so the two methods recurse down each chain. WrapWithShove places a guarded
 * shove variant ahead of the regular attack.
 */
using NPBehave;
using System.Linq;
using XNode;
using Node = NPBehave.Node;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public static class EnemyAttackGraphUtils
    {
        public static Node BuildBTLayer(EnemyImpl user, NodePort port, bool isFirst = false)
        {
            // A null result, rather than an empty selector, marks the end of a chain;
            // BuildComboNode relies on it to detect the last action.
            if (port.ConnectionCount == 0) return null;

            var scoreMultiplier = 0.0f;

            // Connected nodes that are not ActionNodeBase are skipped.
            var btNodesAndScores = port.GetConnections().Select(c => c.node).OfType<ActionNodeBase>().ToArray()
                .Select(n => BuildBTNodeAndScores(user, n, isFirst)).ToArray();

            // Scores and trees are passed as two arrays in the same order, so index i in one array
            // belongs to index i in the other.
            var selector = new ScoreSelectNode(btNodesAndScores.Select(i => i.Item2).ToArray(), btNodesAndScores.Select(i => i.Item1).ToArray(), scoreMultiplier);
            var finisher = new FinishAction(user);
            // NPBehave's Selector runs FinishAction only when the score selection fails.
            return new Selector(selector, finisher);
        }

        public static (Node, IScoreProvider) BuildBTNodeAndScores(EnemyImpl user, ActionNodeBase n, bool isFirst)
        {
            var result = (default(Node), default(IScoreProvider));

            result.Item1 = isFirst ? BuildFirstHitBTNode(user, n) : BuildComboBTNode(user, n);
            // The tree is built before its score provider, because the provider reads that tree
            // node's blackboard.
            result.Item2 = n.GenerateScoreProvider(user, result.Item1);

            return result;
        }

        public static Node BuildComboBTNode(EnemyImpl user, ActionNodeBase node)
        {
            return node.BuildComboNode(user, false);
        }

        public static Node BuildFirstHitBTNode(EnemyImpl user, ActionNodeBase node)
        {
            return node.BuildComboNode(user, true);
        }

        public static Selector BuildShovableHitBTNode(EnemyImpl user, LegacyHitNode o, bool getInRange)
        {
            var regularAttack = EnemyAttackBTNodes.SimpleHitBTNode(user, o, getInRange: getInRange);
            var shoveAttack = EnemyAttackBTNodes.SimpleHitBTNode(user, o, getInRange: getInRange);

            return WrapWithShove(user, regularAttack, shoveAttack);
        }

        public static Selector WrapWithShove(EnemyImpl user, Node regularAttack, Node shoveAttack)
        {
            // The shove branch runs only while the enemy has the shove condition and
            // "is-running-attack" is false; it performs ShoveAttack and then the shove version of
            // the attack. With Stops.LOWER_PRIORITY_IMMEDIATE_RESTART, the condition turning true
            // stops the regular attack below it and restarts this branch.
            return new Selector(
                EnemyAttackBTNodes.WithName(
                    new Condition(() =>
                    {
                        var hasShoveRequirement = user.HasShoveCondition;
                        var isExecutingAttack = user.Blackboard.Get<bool>("is-running-attack");

                        return hasShoveRequirement && !isExecutingAttack;
                    }, Stops.LOWER_PRIORITY_IMMEDIATE_RESTART,
                    new Sequence(
                        EnemyAttackBTNodes.ShoveAttack(user),
                        shoveAttack
                    )),
                    "Shove Version"),
                regularAttack);
        }
    }
}
