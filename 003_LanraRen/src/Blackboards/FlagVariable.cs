/*
 * Implements a flag backed by an integer count of raises: it is up while the count is above zero,
 * so several raisers stack. It keeps the base default of 0.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.Blackboards
{
    [CreateAssetMenu(menuName = "Common/Variables/Flag")]
    public class FlagVariable:BlackboardVariable<int>
    {
        public class Check : StatusCheckBase<int>
        {
            public bool IsUp=true;
            protected override bool Perform(int typedValue)
            {
                // With IsUp set to false, the check passes for zero and for negative counts.
                return IsUp ? typedValue > 0 : typedValue <= 0;
            }
        }
        public override Type CheckType => typeof(Check);
        
        public override StatusCheckBase GenerateCheck() => new Check();

        public bool IsUp => TypedValue > 0;

        /// <summary>
        /// Overwrites the count with 1 or 0, discarding any stacked raises.
        /// </summary>
        public void ForceValueTo(bool value)
        {
            TypedValue = value ? 1 : 0;
        }

        public void Raise()
        {
            // Raise and Lower add and subtract one. For example, two raises and one lower leave 1,
            // which is still up. Lower can take the count below zero.
            TypedValue++;
        }

        public void Lower()
        {
            TypedValue--;
        }

        public void Reset()
        {
            TypedValue = 0;
        }
    }
}
