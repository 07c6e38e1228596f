/*
 * Combines the boolean values of the nodes linked to its targets port using either And or OR.
 */
using System;
using XNode;

namespace LanraRen.Common.Xnode
{
    public class LogicConditionNode : BooleanNode
    {
        private BooleanNode[] nodes;
        
        public enum Operation
        {
            And, OR
        }
        
        [Output(connectionType = ConnectionType.Multiple, typeConstraint = TypeConstraint.Strict)]
        public GenericConnection.Boolean targets;
        public Operation operation;

        protected override void Init()
        {
            // The linked nodes are cached here, so GetValue uses the set that was found when Init
            // ran.
            nodes=this.GetOutputsArray<BooleanNode>(nameof(targets), false);
        }

        public override bool GetValue()
        {
            // And starts at true and OR starts at false, so with no linked nodes the result is
            // true or false respectively.
            var start = StartingValue(operation);
            
            for (var i = 0; i < nodes.Length; ++i)
            {
                // Each node's GetValue runs before Compare, so every linked node is evaluated. For
                // example, And over true, false, true steps through true, false, false.
                start = Compare(start, nodes[i].GetValue(), operation);
            }

            return start;
        }

        private bool StartingValue(Operation operation)
        {
            return operation switch
            {
                Operation.And => true,
                Operation.OR => false,
                _ => throw new IndexOutOfRangeException()
            };
        }

        private static bool Compare(bool b1, bool b2, Operation operation)
        {
            return operation switch
            {
                Operation.And => b1 && b2,
                Operation.OR => b1 || b2,
                _ => throw new IndexOutOfRangeException()
            };
        }
    }
}
