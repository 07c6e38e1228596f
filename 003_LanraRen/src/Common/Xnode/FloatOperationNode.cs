/*
 * Float node combining two child float nodes with an arithmetic operation. Init caches the first
 * FloatNodeBase connected to outputs "a" and "b". GetValue evaluates both children each call, so
 * the result follows any change in their values.
 */
using System;
using XNode;

namespace LanraRen.Common.Xnode
{
    public class FloatOperationNode : FloatNodeBase
    {
        [Output(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public GenericConnection.Number a;

        [Output(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public GenericConnection.Number b;

        public Operation operation;

        private FloatNodeBase aValNode;
        private FloatNodeBase bValNode;

        public enum Operation
        {
            Add,
            Subtract,
            Multiply,
            Divide,
            Power,
        }

        /// <summary>
        /// Both ports need a connected FloatNodeBase before GetValue, or the cached field is null.
        /// </summary>
        protected override void Init()
        {
            aValNode = this.GetOutput<FloatNodeBase>("a");
            bValNode = this.GetOutput<FloatNodeBase>("b");
        }

        public override float GetValue()
        {
            var a = aValNode.GetValue();
            var b = bValNode.GetValue();
            return GetResult(a, b, operation);
        }

        /// <summary>
        /// a is the left operand, e.g. Subtract with a = 5, b = 2 gives 3, Power gives 25; dividing
        /// by zero follows float rules (infinity or NaN).
        /// </summary>
        private static float GetResult(float a, float b, Operation operation)
        {
            return operation switch
            {
                Operation.Add      => a + b,
                Operation.Subtract => a - b,
                Operation.Multiply => a * b,
                Operation.Divide   => a / b,
                Operation.Power    => MathF.Pow(a, b),
                _                  => throw new ArgumentOutOfRangeException()
            };
        }
    }
}
