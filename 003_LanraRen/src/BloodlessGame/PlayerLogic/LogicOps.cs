/*
 * Extension that folds a sequence of booleans with And, Or or Not.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LanraRen.BloodlessGame.PlayerLogic
{ 
    public static class LogicOps
    {
        public enum Operation
        {
            And,
            Or,
            Not
        }
        
        public static bool Apply(this Operation op, IEnumerable<bool> values)
        {
            switch (op)
            {
                case Operation.And:
                    // And is seeded with true, so an empty sequence gives true; Or is seeded with
                    // false, so an empty sequence gives false.
                    return values.Aggregate(true, (v1, v2) => v1 && v2);
                case Operation.Or:
                    return values.Aggregate(false, (v1, v2) => v1 || v2);
                case Operation.Not:
                    // Not reads only the first value, ignores the rest, and throws
                    // InvalidOperationException on an empty sequence.
                    return !values.First();
                default:
                    throw new ArgumentOutOfRangeException(nameof(op), op, null);
            }
        }
    }
}
