/*
 * Property nodes hang off an action's "properties" port. Score properties feed
 * ActionNodeBase.GenerateScoreProvider, and extra-step nodes add components to one step of a hit.
 * A ShoveDisablePropertyNode turns off the shove variant simply by being connected.
 */
using LanraRen.Common.Xnode;
using System.Collections.Generic;
using System.Linq;
using XNode;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public abstract class ActionScorePropertyNodeBase : AttackPropertyNodeBase
    {
        public abstract IScoreProvider CreateScoreProvider(EnemyImpl user, NPBehave.Node owner);
    }

    [NodeTint("#38646c")]
    public abstract class AttackPropertyNodeBase : Node
    {
        public AttackNodeConnections.AttackPropertyConnection owner;
    }

    public class ExtraStepBehavioursPropertyNodeBase : AttackPropertyNodeBase
    {
        /// <summary>
        /// The index of the step that receives these components; HitActionNodeBase pairs it with
        /// the built components.
        /// </summary>
        public int stepIndex = 0;

        public AttackNodeConnections.StepComponentConnection stepComponents;

        public IEnumerable<HitActionStepComponentBase> BuildComponents()
        {
            // This is deferred: each enumeration calls BuildComponents again on every connected
            // component node and yields fresh components, flattened into one sequence.
            return this.GetOutputsEnumerable<ActionStepComponentNodeBase>(nameof(stepComponents))
                .SelectMany(c => c.BuildComponents());
        }
    }

    public class ShoveDisablePropertyNode : AttackPropertyNodeBase
    {

    }
}
