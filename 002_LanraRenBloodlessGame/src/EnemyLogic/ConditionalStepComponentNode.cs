/*
 * Graph node that builds the components of the node wired to target only when the boolean node
 * wired to condition reads true. Otherwise it builds an empty array.
 */
using LanraRen.BloodlessGame.XNode;
using LanraRen.Common.Xnode;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [NodeSubcategory("Flow")]
    public class ConditionalStepComponentNode : ActionStepComponentNodeBase
    {
        [Output(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public GenericConnection.Boolean condition;

        public AttackNodeConnections.StepComponentConnection target;

        public override HitActionStepComponentBase[] BuildComponents()
        {
            var cond = this.GetOutput<BooleanNode>("condition");
            var subNode = this.GetOutput<ActionStepComponentNodeBase>("target");

            // The condition is read once, when components are built, not on each frame.
            if (!cond.GetValue())
            {
                return new HitActionStepComponentBase[0];
            }

            return subNode.BuildComponents();
        }
    }
}
