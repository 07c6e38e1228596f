/*
 * Defines six integer comparison kinds as an enum and maps each to its C# operator, so a
 * comparison can be held as a value and applied later to two ints.
 */
using System;

namespace LanraRen.Common.Utils {
    public static class ComparisonEnums {
        public enum IntegerComparison {
            EqualsTo,
            NotEqualsTo,
            GreaterThan,
            GreaterOrEqualsTo,
            LessThan,
            LessOrEqualsTo,
        }

        /// <summary>
        /// Reads as "a comparison b", e.g. GreaterThan with 3 and 2 is true.
        /// </summary>
        public static bool Evaluate(IntegerComparison comparison, int a, int b) {
            switch (comparison) {
                case IntegerComparison.EqualsTo:
                    return a == b;
                case IntegerComparison.NotEqualsTo:
                    return a != b;
                // With a=3 and b=3, GreaterThan gives false while GreaterOrEqualsTo gives true.
                case IntegerComparison.GreaterThan:
                    return a > b;
                case IntegerComparison.GreaterOrEqualsTo:
                    return a >= b;
                case IntegerComparison.LessThan:
                    return a < b;
                case IntegerComparison.LessOrEqualsTo:
                    return a <= b;
                default:
                    // Any value outside the six named members, such as (IntegerComparison)6,
                    // throws instead of returning false.
                    throw new ArgumentOutOfRangeException(nameof(comparison), comparison, null);
            }
        }
    }
}
