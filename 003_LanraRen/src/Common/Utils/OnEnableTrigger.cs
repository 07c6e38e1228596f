using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.Common.Utils {
    /// <summary>
    /// Raises result each time the object is enabled.
    /// </summary>
    public class OnEnableTrigger : MonoBehaviour {
        public UnityEvent result = new UnityEvent();

        private void OnEnable() {
            result.Invoke();
        }
    }
}
