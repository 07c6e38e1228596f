/*
 * Graph node that produces a runtime IActionCondition. Its port yields no value, since the
 * connection only links it to its parent action.
 */
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public abstract class ConditionNodeBase : Node
    {
        [Input]
        public PlayerActionSetGraph.Connections.Condition parent;

        public abstract IActionCondition GenerateCondition();

        public override object GetValue(NodePort port)
        {
            return null;
        }
    }
}
