/*
 * Returns the seconds since the queue in the current context last started an action;
 * RefreshBlocked passes the queue itself as context, so a block condition can use this node.
 */
using LanraRen.Common.Xnode;
using UnityEngine;

namespace LanraRen.Common.AI
{
    public class TimeSinceLastQueueActionNode : FloatNodeBase
    {
        public override float GetValue()
        {
            return this.GetFromContext<ActionQueue>().TimeSinceLastAction;
        }
    }
}
