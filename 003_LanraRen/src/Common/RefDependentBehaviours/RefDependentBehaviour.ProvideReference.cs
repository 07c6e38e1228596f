using UnityEngine;

namespace LanraRen.Common.RefDependentBehaviours {
/// <summary>
/// Hands one reference to every RefDependentBehaviour&lt;T&gt; on the object; T must match exactly,
/// since components of other T are not found.
/// </summary>
public static class RefDependentBehaviour {
    /// <summary>
    /// Provide a reference to any RefDependentBehaviour component that belongs to this gameObject
    /// </summary>
    /// <typeparam name="T">Type of reference that this component uses</typeparam>
    /// <param name="reference">The reference required </param>
    /// <param name="gameObject">The gameObject with this component</param>
    public static void ProvideReference<T>(this GameObject gameObject, T reference) {
        var components = gameObject.GetComponents<RefDependentBehaviour<T>>();

        foreach (var component in components) {
            component.Init(reference);
        }
    }
}
}
