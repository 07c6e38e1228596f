/*
 * Holds a Transform reference in the blackboard. There is no DefaultValue override, so an unset
 * entry starts as null, and the check passes while a Transform is assigned.
 */
using System;
using UnityEngine;

namespace LanraRen.Blackboards
{
    [CreateAssetMenu(menuName = "Common/Variables/Transform")]
    public class TransformVariable:BlackboardVariable<Transform>
    {
        public class Check : StatusCheckBase<Transform>
        {
            public enum Mode
            {
                IsPresent
            }

            public Mode mode;
            /// <summary>
            /// mode is not read here. The comparison uses Unity's overloaded ==, so a destroyed
            /// Transform counts as absent.
            /// </summary>
            protected override bool Perform(Transform typedValue) => typedValue != null;
        }

        public Transform Value
        {
            get => TypedValue;
            set => TypedValue = value;
        }

        public override Type CheckType => typeof(Check);

        public override StatusCheckBase GenerateCheck() => new Check();
    }
}
