using UnityEngine;

namespace LanraRen.Common.Utils {
    /// <summary>
    /// Keeps this UI element, on an overlay canvas, over a world-space target as seen by the main
    /// camera. offset is added in the parent's UI units.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class UIFollowObject : MonoBehaviour {
        public Transform target;
        public Vector2 offset;

        private RectTransform rectTransform;

        private void Awake() {
            rectTransform = GetComponent<RectTransform>();
        }

        private void LateUpdate() {
            Refresh();
        }

        /// <summary>
        /// Moves to the target now rather than at the end of the frame. Without a target or a main
        /// camera, the element stays where it is.
        /// </summary>
        public void Refresh() {
            var cam = Camera.main;
            if (target == null || cam == null)
                return;

            if (rectTransform == null)
                rectTransform = GetComponent<RectTransform>();

            // On an overlay canvas, world positions of UI elements are screen pixels.
            Vector3 screenPoint = cam.WorldToScreenPoint(target.position);
            rectTransform.position = new Vector3(screenPoint.x, screenPoint.y, rectTransform.position.z);
            rectTransform.anchoredPosition += offset;
        }
    }
}
