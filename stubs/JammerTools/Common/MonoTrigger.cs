// Working replacement of the JammerTools library (JammerTools.Common.MonoTrigger, ITriggerProvider): a component that does its action when fired.
using UnityEngine;
using UnityEngine.Events;

namespace JammerTools.Common
{
    public interface ITriggerProvider
    {
        UnityEvent Trigger { get; }
    }

    public abstract class MonoTrigger : MonoBehaviour
    {
        // Components implementing ITriggerProvider whose Trigger event fires this trigger.
        [SerializeField] private MonoBehaviour[] triggerProviders;

        private void Awake()
        {
            if (triggerProviders != null)
            {
                foreach (var p in triggerProviders)
                {
                    if (p is ITriggerProvider provider && provider.Trigger != null) provider.Trigger.AddListener(Fire);
                }
            }
            OnAwake();
        }

        protected virtual void OnAwake() { }

        protected abstract void OnTriggered();

        public void Fire() => OnTriggered();
    }
}
