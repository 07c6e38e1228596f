/*
 * Graph node that produces a runtime IActionCost for its parent action. GetValue returns null, so
 * the port carries no data.
 */
using XNode;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public abstract class CostNodeBase : Node
    {
        [Input]
        public PlayerActionSetGraph.Connections.Cost parent;

        public abstract IActionCost GenerateCost();

        public override object GetValue(NodePort port)
        {
            return null;
        }
    }
}
