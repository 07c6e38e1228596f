/*
 * Serves as a base for xNode nodes that produce a bool. The port-based GetValue returns that same
 * bool, boxed, for any port.
 */
using XNode;

namespace LanraRen.Common.Xnode
{
    public abstract class BooleanNode : Node
    {
        [Input(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public GenericConnection.Boolean value;
        public abstract bool GetValue();
        public override object GetValue(NodePort port) => GetValue();
    }
}
