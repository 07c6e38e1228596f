/*
 * Boolean node comparing two float nodes with a tolerance. Init caches the first FloatNodeBase
 * connected to output ports "a" and "b". Each GetValue reads both values fresh and applies the
 * chosen Comparison. Values closer together than MinTolerance count as equal.
 */
using UnityEngine;
using XNode;

namespace LanraRen.Common.Xnode
{
    public class FloatCompareNode : BooleanNode
    {
        [Output(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public GenericConnection.Number a;

        [Output(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
        public GenericConnection.Number b;

        public Comparison operation;

        private FloatNodeBase aValNode;
        private FloatNodeBase bValNode;

        
        public enum Comparison
        {
            GreaterThan,
            GTorEqual,
            LessThan,
            LTOrEqual,
            Equal,
        }

        /// <summary>
        /// Applied as a strict bound: a difference of exactly 0.001 is not equal.
        /// </summary>
        private const double MinTolerance = 0.001f;     // cannot go too small because will not account for floating errors

        /// <summary>
        /// Both ports need a connected FloatNodeBase, or the cached field is null when GetValue
        /// runs.
        /// </summary>
        protected override void Init()
        {
            aValNode = this.GetOutput<FloatNodeBase>("a");
            bValNode = this.GetOutput<FloatNodeBase>("b");
        }

        public override bool GetValue() => Compare(aValNode.GetValue(), bValNode.GetValue(), operation);

        /// <summary>
        /// Equality overrides raw ordering; e.g. a = 1.0005, b = 1.0 differ by 0.0005, so
        /// GreaterThan is false while GTorEqual, LTOrEqual and Equal are true.
        /// </summary>
        private static bool Compare(float a, float b, Comparison condition)
        {
            return condition switch
            {
                Comparison.GreaterThan => a > b && !EqualCheck(a, b),
                Comparison.GTorEqual   => a >= b || EqualCheck(a, b),
                Comparison.LessThan    => a < b && !EqualCheck(a, b),
                Comparison.LTOrEqual   => a < b || EqualCheck(a, b),
                Comparison.Equal       => EqualCheck(a, b),
                _                      => throw new System.IndexOutOfRangeException()
            };
        }

        private static bool EqualCheck(float f1, float f2)
        {
            return Mathf.Abs(f1 - f2) < MinTolerance;
        }
    }
}
