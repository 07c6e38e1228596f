using UnityEngine;

namespace LanraRen.Common.Utils {
    /// <summary>
    /// Moves this object to target's position every frame, after the target has moved.
    /// </summary>
    public class FollowTransform : MonoBehaviour {
        public Transform target;

        private void LateUpdate() {
            if (target != null)
                transform.position = target.position;
        }
    }
}
