/*
 * Builds the runtime behaviour-tree node for one attack step from an editor node graph. The
 * subclass supplies the step's default components, the nodes wired to the stepComponents output
 * port add more, and any extra behaviours registered for this step's start index are merged in.
 * The result is one HitActionStepBTNode that carries the node's name, the enemy user and
 * basicParameters.
 */
using NPBehave;
using LanraRen.Common.Xnode;
using System.Collections.Generic;
using XNode;
using System.Linq;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic {
    public abstract class ConcreteStepNodeBase : HitActionStepNodeBase {
        [Output] public AttackNodeConnections.StepComponentConnection stepComponents;

        public AttackHitStepParameters basicParameters;

        /// <summary>
        /// Returns exactly one node. The three component sources are merged with LINQ Union, so a
        /// component that appears twice under default equality is passed to the step only once.
        /// </summary>
        public override IEnumerable<NPBehave.Node> BuildStepTreeNodes(HitActionNodeBase parent, EnemyImpl user, IEnumerable<(int startIndex, IEnumerable<HitActionStepComponentBase> components)> extraBehaviours, int startIndex) {
            var defaultComponents = BuildDefaultComponents();
            var basicComponents = defaultComponents.Union(GetExtraComponents());
            // Only entries whose startIndex equals this step's startIndex are taken. For example,
            // with entries at 0 and 2 and startIndex 2, only the second entry's components are
            // added.
            var nodeAddedBehaviours = extraBehaviours.Where(b => b.startIndex == startIndex).SelectMany(b => b.components);
            basicComponents = basicComponents.Union(nodeAddedBehaviours);

            return new[]{ 
                new HitActionStepBTNode(name, 
                    user, basicParameters, 
                    basicComponents.ToArray()) 
            };
        }

        protected abstract HitActionStepComponentBase[] BuildDefaultComponents();

        private HitActionStepComponentBase[] GetExtraComponents() {
            return GetPort("stepComponents").GetConnections().SelectMany(c => {
                Debug.Log(c.node);
                // Each connected node must be an ActionStepComponentNodeBase, or the cast throws.
                // Each one can contribute several components.
                return ((ActionStepComponentNodeBase)c.node).BuildComponents();
            }).ToArray();
        }
    }
}
