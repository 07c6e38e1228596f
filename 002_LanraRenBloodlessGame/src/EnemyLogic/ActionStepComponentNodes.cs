/*
 * Base types for nodes that plug into a hit step's "step" input and produce that step's
 * components. The single-component variant wraps its one component in an array.
 */
using XNode;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [NodeTint("#383143")]
    public abstract class ActionStepComponentNodeBase : Node
    {
        [Input] public AttackNodeConnections.StepComponentConnection step;

        public abstract HitActionStepComponentBase[] BuildComponents();

        public HitActionStepNodeBase GetOwner()
        {
            // Only the first connection is used, and the "as" cast yields null when that node is
            // not a HitActionStepNodeBase.
            return GetInputPort("step").GetConnection(0).node as HitActionStepNodeBase;
        }
    }

    public abstract class SingleStepComponentNode : ActionStepComponentNodeBase
    {
        protected abstract HitActionStepComponentBase BuildComponent();

        public override HitActionStepComponentBase[] BuildComponents()
        {
            return new[] { BuildComponent() };
        }
    }
}
