using UnityEngine;

namespace LanraRen.Common.Utils {
    /// <summary>
    /// Switches between states by index; subclasses apply the change in Refresh.
    /// </summary>
    public abstract class MonoIndexedSwitch<TEntry> : MonoBehaviour {
        public TEntry[] states;
        [SerializeField] private int index;

        public int Index => index;

        /// <summary>
        /// Refresh runs even when the index does not change, so a state can be applied again.
        /// </summary>
        public void SetIndex(int value) {
            int prevIndex = index;
            index = value;
            Refresh(prevIndex, index);
        }

        protected abstract void Refresh(int prevIndex, int index);
    }
}
