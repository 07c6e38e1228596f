/*
 * Counts Fire calls starting from the default 0, and its check passes once the count is above
 * zero. Nothing in this class lowers the count.
 */
using System;
using UnityEngine;

namespace LanraRen.Blackboards
{
    [CreateAssetMenu(menuName = "Common/Variables/Trigger")]
    public class TriggerVariable : BlackboardVariable<int>
    {
        public void Fire()
        {
            TypedValue++;
        }

        public class Check : StatusCheckBase<int>
        {
            public enum Mode
            {
                HasTriggered
            }
            public Mode mode;
            /// <summary>
            /// mode is not read here.
            /// </summary>
            protected override bool Perform(int typedValue) => typedValue > 0;
        }

        public override Type CheckType => typeof(Check);
        public override StatusCheckBase GenerateCheck() => new Check();
    }
}
