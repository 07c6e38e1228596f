/*
 * Yields whether a FlagVariable's count is above zero as a graph node, flipped when invert is set.
 */
using Blackboards = LanraRen.Blackboards;

namespace LanraRen.Common.Xnode
{
    public class FlagVariableNode: BooleanNode
    {
        public bool invert;
        public Blackboards.FlagVariable variable;
        public override bool GetValue() => variable.IsUp ^ invert;
    }
}
