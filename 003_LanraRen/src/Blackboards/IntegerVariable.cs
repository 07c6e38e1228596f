/*
 * Defines a blackboard int with a default set in the inspector, and a check that compares the
 * value against an integer threshold.
 */
using System;
using UnityEngine;

namespace LanraRen.Blackboards
{
    [CreateAssetMenu(menuName = "Common/Variables/Integer")]
    public class IntegerVariable:BlackboardVariable<int>
    {
        public class Check : StatusCheckBase<int>
        {
            public enum Condition
            {
                GreaterThan,
                GTorEqual,
                LessThan,
                LTOrEqual,
                Equal
            }

            public Condition condition;
            public int comparison=0;

            /// <summary>
            /// Each case is a single comparison of value against comparison. For example, LessThan
            /// with comparison 0 passes for -1 and fails for 0, while LTOrEqual passes for both.
            /// </summary>
            protected override bool Perform(int value)
            {
                // An enum value outside the listed cases throws IndexOutOfRangeException.
                return condition switch
                {
                    Condition.GreaterThan => value > comparison,
                    Condition.GTorEqual => value >= comparison,
                    Condition.LessThan => value < comparison,
                    Condition.LTOrEqual => value <= comparison,
                    Condition.Equal => value == comparison,
                    _ => throw new IndexOutOfRangeException()
                };
            }
        }

        public int defaultValue;
        
        public override Type CheckType => typeof(Check);
        
        public int Value
        {
            get => TypedValue;
            set => TypedValue = value;
        }

        /// <summary>
        /// The boxed defaultValue is handed to the manager on reads, so a missing entry starts from
        /// it rather than from 0.
        /// </summary>
        public override object DefaultValue => defaultValue;

        public override StatusCheckBase GenerateCheck() => new Check();
    }
}
