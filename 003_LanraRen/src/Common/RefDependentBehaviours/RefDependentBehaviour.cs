using UnityEngine;

namespace LanraRen.Common.RefDependentBehaviours {
/// <summary>
/// Component that has to be initialized using "Init" externally, before it can take effect.
/// Access to data is by "Ref", which contains the data provided on "Init"
/// </summary>
public abstract class RefDependentBehaviour<T> : MonoBehaviour { 
    /// <summary>
    /// Whether this instance is ready to use or not
    /// </summary>
    protected bool Initialized { get { return Ref != null; } }
    /// <summary>
    /// Data passed externally.
    /// </summary>
    protected T Ref { get; private set; }

    /// <summary>
    /// Provide a reference to be used by this instance, at which point it becomes Initialized
    /// </summary>
    /// <param name="reference">The reference that is required </param>
    public void Init(T reference) {
        // Ref is set before Activate so Activate can read it.
        this.Ref = reference;

        Activate();
    }

    /// <summary>
    /// Executed when the gameobject is destroyed, if the reference has been provided
    /// </summary>
    protected abstract void Deactivate();

    /// <summary>
    /// Deactivate runs only when a non-null reference was given through Init.
    /// </summary>
    void OnDestroy() {
        if (Initialized)
             Deactivate();
    }
    
    /// <summary> 
    /// Executed when the reference is provided.
    /// </summary>
    protected abstract void Activate();
}
}
