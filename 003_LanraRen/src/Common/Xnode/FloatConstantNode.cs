/*
 * Float node that returns its serialized value unchanged.
 */
using XNode;

namespace LanraRen.Common.Xnode
{
    public class FloatConstantNode : FloatNodeBase
    {
        public float value;

        public override float GetValue() => value;
    }
}
