/*
 * Defines a blackboard bool with a starting value set in the inspector, and a check that compares
 * the current value to a chosen target.
 */
using System;
using UnityEngine;

namespace LanraRen.Blackboards
{
    [CreateAssetMenu(menuName = "Common/Variables/Boolean")]
    public class BoolVariable : BlackboardVariable<bool>
    {
        public bool Value
        {
            get => TypedValue;
            set => TypedValue = value;
        }
        
        public bool defaultValue;

        public class Check : StatusCheckBase<bool>
        {
            public bool IsTrue=true;
            /// <summary>
            /// Passes when the value equals IsTrue, so setting IsTrue to false turns the check into
            /// "is false".
            /// </summary>
            protected override bool Perform(bool rawValue)
            {
                return rawValue == IsTrue;
            }
        }

        public override Type CheckType => typeof(Check);
        /// <summary>
        /// Replaces the base default(T), so an unset blackboard entry starts from the defaultValue
        /// field.
        /// </summary>
        public override object DefaultValue => defaultValue;

        public override StatusCheckBase GenerateCheck() => new Check();
    }
}
