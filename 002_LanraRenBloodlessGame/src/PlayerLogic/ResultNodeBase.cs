/*
 * Graph node describing what an action does once triggered; IsInstant tells callers whether it
 * finishes immediately.
 */
using XNode;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public abstract class ResultNodeBase : Node
    {
        [Input]
        public PlayerActionSetGraph.Connections.Result result;

        public abstract bool IsInstant { get; }

        public abstract void Run(ActionContext context);
        public override object GetValue(NodePort port)
        {
            return null;
        }
    }
}
