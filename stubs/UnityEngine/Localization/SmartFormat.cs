// Plain stand-in of the Unity Localization API (SmartFormat): the persistent-variable interfaces and PersistentVariablesSource.UpdateScope; no smart formatting is done.
using System;

namespace UnityEngine.Localization.SmartFormat.Core.Extensions
{
    public interface ISelectorInfo
    {
        int SelectorIndex { get; }
        string SelectorText { get; }
        string SelectorOperator { get; }
        object CurrentValue { get; }
        object Result { get; set; }
    }
}

namespace UnityEngine.Localization.SmartFormat.PersistentVariables
{
    using UnityEngine.Localization.SmartFormat.Core.Extensions;

    public interface IVariable
    {
        object GetSourceValue(ISelectorInfo selector);
    }

    public interface IVariableValueChanged : IVariable
    {
        event Action<IVariable> ValueChanged;
    }

    public interface IVariableGroup
    {
        bool TryGetValue(string key, out IVariable value);
    }
}

namespace UnityEngine.Localization.SmartFormat.Extensions
{
    public class PersistentVariablesSource
    {
        static int s_UpdateDepth;

        /// <summary>True inside an UpdateScope.</summary>
        public static bool IsUpdating => s_UpdateDepth > 0;

        /// <summary>Batches variable changes until disposed (nested scopes count).</summary>
        public static IDisposable UpdateScope()
        {
            s_UpdateDepth++;
            return new Scope();
        }

        internal static void ResetState() => s_UpdateDepth = 0;

        sealed class Scope : IDisposable
        {
            bool disposed;
            public void Dispose()
            {
                if (disposed) return;
                disposed = true;
                if (s_UpdateDepth > 0) s_UpdateDepth--;
            }
        }
    }
}
