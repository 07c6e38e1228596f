/*
 * Yields a BoolVariable's current blackboard value as a graph node, flipped when invert is set.
 */
using Blackboards = LanraRen.Blackboards;

namespace LanraRen.Common.Xnode
{
    public class BooleanVariableNode:BooleanNode
    {
        public bool invert;
        public Blackboards.BoolVariable variable;
        public override bool GetValue() => variable.Value ^ invert;
    }
}
