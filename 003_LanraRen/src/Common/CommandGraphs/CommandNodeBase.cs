using JammerTools.Commands;
using LanraRen.Common.Xnode;
using UnityEngine;
using XNode;

namespace LanraRen.Common.CommandGraphs
{
    /// <summary>
    /// A step of a command graph. Its command runs this node's own command, then the chain of
    /// nodes connected after it through "next".
    /// </summary>
    public abstract class CommandNodeBase : Node
    {
        [Input(typeConstraint = TypeConstraint.Inherited)]
        public CommandGraph.NodeConnection previous;

        [Output(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Inherited)]
        public CommandGraph.NodeConnection next;

        /// <summary>
        /// True when nothing is connected before this node.
        /// </summary>
        public bool IsChainStart
        {
            get
            {
                var port = GetInputPort("previous");
                return port == null || !port.IsConnected;
            }
        }

        public Command GenerateCommand(MonoBehaviour context)
        {
            Command own = BuildCommand(context);
            var following = this.GetOutput<CommandNodeBase>("next");
            return following == null ? own : Command.Sequence(own, following.GenerateCommand(context));
        }

        protected abstract Command BuildCommand(MonoBehaviour context);

        /// <summary>
        /// Ports carry no values; connections only order the nodes.
        /// </summary>
        public override object GetValue(NodePort port) => null;
    }
}
