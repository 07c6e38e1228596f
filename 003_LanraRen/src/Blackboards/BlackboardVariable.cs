/*
 * Holds a variable whose value lives in the BlackboardManager singleton, not on the asset, keyed
 * by the asset's _id and its scope. Every read and write of RawValue goes through the manager. The
 * generic layer casts that boxed value to T for typed access. Each subclass also names a matching
 * StatusCheckBase type, which lets conditions test the value.
 */
using System;
using LanraRen.Basics;
using LanraRen.Common.Ids;
using UnityEngine;
using Object = UnityEngine.Object;

namespace LanraRen.Blackboards
{
    public abstract class BlackboardVariable : ScriptableObject
    {
        [SerializeField]
        private string _id;
        public BlackboardScope scope;

        public string Id => _id;

        public abstract Type CheckType { get; }
        public abstract object DefaultValue { get; }

        public object RawValue
        {
            // Reads pass DefaultValue to GetValueOrCreateDefault, so subclasses that override
            // DefaultValue control what an unset entry starts from.
            get => MonoSingleton<BlackboardManager>.Instance.GetValueOrCreateDefault(_id, scope, DefaultValue);
            set => MonoSingleton<BlackboardManager>.Instance.SetValue(_id, value, scope);
        }

        private void OnValidate()
        {
            AssetId.TryGetAssetGUID(this, ref _id);
        }

        public void ForceInitialized()
        {
            // The read exists only to run the manager's get-or-create path for this id and scope.
            _ = RawValue;
        }

        private void Debug_PrintValue()
        {
            Debug.Log($"Var {name}({GetType().Name}) has Value {RawValue}");
        }

        public abstract StatusCheckBase GenerateCheck();
    }

    public abstract class BlackboardVariable<T> : BlackboardVariable
    {
        protected T TypedValue
        {
            // The cast unboxes the stored object, so a stored value of another type throws
            // InvalidCastException.
            get => (T)RawValue;
            set => RawValue = value;
        }

        public override object DefaultValue => default(T);
    }
}
