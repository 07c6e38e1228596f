// Plain stand-in of the Unity Localization API (SmartFormat): the persistent-variable interfaces and PersistentVariablesSource.UpdateScope; no smart formatting is done.
using System;

namespace UnityEngine.Localization.SmartFormat.Core.Extensions
{
    public interface ISelectorInfo
    {
    }
}

namespace UnityEngine.Localization.SmartFormat.PersistentVariables
{
    using UnityEngine.Localization.SmartFormat.Core.Extensions;

    public interface IVariable
    {
    }

    public interface IVariableValueChanged : IVariable
    {
    }

    public interface IVariableGroup
    {
    }
}

namespace UnityEngine.Localization.SmartFormat.Extensions
{
    public class PersistentVariablesSource
    {
        static int s_UpdateDepth;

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
