// Working replacement of the JammerTools library (JammerTools.Common.MonoToggle): a component switched on and off by Activate/Deactivate.
using UnityEngine;

namespace JammerTools.Common
{
    public abstract class MonoToggle : MonoBehaviour
    {
        private bool initialized;

        private void Awake() => EnsureInit();

        private void EnsureInit()
        {
            if (initialized) return;
            initialized = true;
            Init();
        }

        protected virtual void Init() { }

        protected abstract void Refresh(bool value);

        // Init runs first even when the object has not been awoken yet (e.g. it starts inactive).
        public void Activate()
        {
            EnsureInit();
            Refresh(true);
        }

        public void Deactivate()
        {
            EnsureInit();
            Refresh(false);
        }
    }
}
