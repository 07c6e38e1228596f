/*
 * Defines the check objects held by Condition. The non-generic base is the type serialized by
 * reference; the generic layer unboxes the variable's RawValue.
 */
using System;
using UnityEngine;

namespace LanraRen.Blackboards
{
    [Serializable]
    public abstract class StatusCheckBase
    {
        public abstract bool PerformOn(BlackboardVariable targetVariable);
    }

    public abstract class StatusCheckBase<T> : StatusCheckBase
    {
        protected abstract bool Perform(T value);

        public override bool PerformOn(BlackboardVariable targetVariable)
        {
            // Throws InvalidCastException if the stored value is not a T. Condition.Refresh keeps
            // the check type matched to the variable.
            return Perform((T)targetVariable.RawValue);
        }
    }
}
