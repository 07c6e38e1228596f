/*
 * Defines a blackboard float with a default set in the inspector, and a check that compares the
 * value against a threshold.
 */
using System;
using UnityEngine;

namespace LanraRen.Blackboards
{
    [CreateAssetMenu(menuName = "Common/Variables/Float")]
    public class FloatVariable:BlackboardVariable<float>
    {
        public class Check : StatusCheckBase<float>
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
            /// <summary>
            /// The threshold is an int that is converted to float for each comparison. For example,
            /// GTorEqual with comparison 3 fails for 2.5 and passes for 3.0.
            /// </summary>
            public int comparison=0;

            protected override bool Perform(float value)
            {
                // Equal is an exact float equality test. An enum value outside the listed cases
                // throws IndexOutOfRangeException.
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
        public float defaultValue;
        
        
        public override Type CheckType => typeof(Check);
        /// <summary>
        /// A boxed copy of defaultValue, passed to the manager on reads so a missing entry starts
        /// from it.
        /// </summary>
        public override object DefaultValue => defaultValue;

        public float Value
        {
            get => TypedValue;
            set => TypedValue = value;
        }

        public override StatusCheckBase GenerateCheck() => new Check();
    }
}
