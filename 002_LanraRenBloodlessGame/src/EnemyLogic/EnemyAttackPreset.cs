/*
 * A graph node naming an attack preset by id. Its "steps" output starts a chain of step nodes
 * followed through their "nextStep" ports, and its "properties" output links nodes that add extra
 * behaviours to particular steps. `BuildStepTreeNodes` flattens every step's tree nodes into one
 * array and merges the caller's extra behaviours with this preset's own. `GetFirstPrep` searches
 * the chain, descending into nested presets.
 */
namespace LanraRen.BloodlessGame.EnemyLogic
{
    using System.Collections.Generic;
    using System.Linq;
    using NPBehave;
    using LanraRen.Common.Xnode;
    using global::XNode;
    using Node = global::XNode.Node;

    [Node.NodeTint("#5e1d20")]
    [Node.NodeWidth(300)]
    public class EnemyAttackPreset : Node
    {
        public string id;

        [Output(Node.ShowBackingValue.Never, connectionType = Node.ConnectionType.Override)]
        public AttackNodeConnections.AttackStepConnection steps;

        [Output(connectionType = ConnectionType.Multiple)]
        public AttackNodeConnections.AttackPropertyConnection
            properties;

        public NPBehave.Node[] BuildStepTreeNodes(HitActionNodeBase parent, EnemyImpl user,
            IEnumerable<(int stepIndex, IEnumerable<HitActionStepComponentBase> components)> extraBehaviours,
            int startIndex)
        {
            var steps = GetStepsPath();

            // Step indices in this preset's extra behaviours are shifted by `startIndex`. For
            // example, a behaviour for step 1 in a preset starting at 3 targets step 4.
            var myExtraBehaviours = from n in GetExtraBehaviourNodes()
                select (n.stepIndex + startIndex, n.BuildComponents());

            // Step i of the chain gets index `startIndex + i` and receives both the inherited and
            // the local extra behaviours.
            return
                steps.SelectMany((n, i) =>
                        n.BuildStepTreeNodes(parent, user, extraBehaviours.Union(myExtraBehaviours), startIndex + i))
                    .ToArray();
        }

        public PrepHitStepNode GetFirstPrep()
        {
            // Steps are checked in chain order, and a nested preset is searched through its own
            // chain. The first prep found wins, and the result is null if none exists.
            return GetStepsPath()
                .Select(n => n switch
                {
                    PrepHitStepNode asPrep => asPrep,
                    PresetActionStepNode asPreset => asPreset.GetAttackPreset().GetFirstPrep(),
                    _ => null
                })
                .FirstOrDefault(n => n != null);
        }

        public IEnumerable<HitActionStepNodeBase> GetStepsPath()
        {
            return this.GetPathEnumerable<HitActionStepNodeBase>("nextStep", "steps");
        }

        private IEnumerable<ExtraStepBehavioursPropertyNodeBase> GetExtraBehaviourNodes()
        {
            return this.GetOutputsEnumerable<ExtraStepBehavioursPropertyNodeBase>("properties");
        }
    }
}
