/*
 * Base of float-producing nodes: subclasses implement GetValue; the owner input links them to the
 * node consuming the number.
 */
using XNode;

namespace LanraRen.Common.Xnode
{
    public abstract class FloatNodeBase : Node
    {
        [Input(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict, backingValue = ShowBackingValue.Unconnected)]
        public GenericConnection.Number owner;

        public abstract float GetValue();
    }
}
