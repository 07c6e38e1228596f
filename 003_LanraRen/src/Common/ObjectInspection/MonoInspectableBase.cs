/*
 * Base for scene objects that an ObjectInspector can target and inspect. Targeting calls set
 * Inspector and IsBeingTargeted and raise the matching UnityEvent. Inspect raises InspectStarted,
 * sets IsBeingInspected and hands control to the subclass's OnInspect. The completion callback
 * passed to OnInspect raises InspectFinished, clears the flag and then calls the caller's own
 * callback.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.Common.ObjectInspection
{
    public abstract class MonoInspectableBase : MonoBehaviour, IInspectable
    {
        public GameObject baseGameObjectOverride;
        public Transform inspectOverride;

        public UnityEvent OnTargeted;
        public UnityEvent OnNotTargeted;
        public UnityEvent InspectStarted;
        public UnityEvent InspectFinished;

        public ObjectInspector Inspector { get; private set; }
        public GameObject BaseGameObject
        {
            get
            {
                // A null override falls back to this component's own GameObject, so BaseGameObject
                // is never null while the component exists.
                if (baseGameObjectOverride != null)
                    return baseGameObjectOverride;
                else
                    return gameObject;
            }
        }
        public virtual bool CanBeInspected => true;
        public Vector3 InspectPosition
        {
            get
            {
                if (inspectOverride != null)
                    return inspectOverride.position;
                else
                    return transform.position;
            }
        }
        public bool IsBeingInspected { get; private set; }
        public bool IsBeingTargeted { get; private set; }

        /// <summary>
        /// IsBeingInspected stays true until the subclass invokes the callback given to OnInspect.
        /// If it never does, the flag is never cleared and finished never runs.
        /// </summary>
        public void Inspect(System.Action finished)
        {
            InspectStarted?.Invoke();
            IsBeingInspected = true;
            OnInspect(() =>
            {
                InspectFinished?.Invoke();
                IsBeingInspected = false;
                finished?.Invoke();
            });
        }

        public virtual void OnNotTargetedBy(ObjectInspector objectInspector)
        {
            Inspector = null;
            IsBeingTargeted = false;
            OnNotTargeted.Invoke();
        }

        public void OnTargetedBy(ObjectInspector objectInspector)
        {
            Inspector = objectInspector;
            IsBeingTargeted = true;
            OnTargeted.Invoke();
        }

        protected abstract void OnInspect(System.Action finished);
    }
}
