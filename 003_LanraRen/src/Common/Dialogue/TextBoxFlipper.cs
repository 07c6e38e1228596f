using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.Common.Dialogue
{
    /// <summary>
    /// Keeps a dialogue box on screen: the box grows from its pin towards the screen centre, so a
    /// speaker on the right half gets a box that opens to the left, with its pin mirrored. A
    /// centered preset turns the flipping off. The side is chosen only while the box is hidden,
    /// so an open box never jumps.
    /// </summary>
    public class TextBoxFlipper : MonoBehaviour
    {
        /// <summary>
        /// Both fall back to the DialogueBox on this object.
        /// </summary>
        public HorizontalLayoutGroup layoutGroup;
        public RectTransform pin;

        private DialogueBox box;
        private bool centered;
        private int? column;

        private void Awake()
        {
            box = GetComponent<DialogueBox>();
            if (box == null) return;
            if (layoutGroup == null) layoutGroup = box.layoutGroup;
            if (pin == null) pin = box.pin;
        }

        public void UpdateCentered(bool centered)
        {
            this.centered = centered;
            Refresh();
        }

        private void LateUpdate()
        {
            Vector3 scale = transform.localScale;
            if (scale.x == 0 || scale.y == 0)
                Refresh();
        }

        private void Refresh()
        {
            // Columns of TextAnchor: 0 left, 1 centre, 2 right; the row is kept as it is.
            int target = centered ? 1 : ScreenX() > Screen.width * 0.5f ? 2 : 0;
            if (column == target) return;
            column = target;

            if (layoutGroup != null)
            {
                int row = (int)layoutGroup.childAlignment / 3;
                layoutGroup.childAlignment = (TextAnchor)(row * 3 + target);
            }

            if (pin != null)
            {
                Vector3 pinScale = pin.localScale;
                pin.localScale = new Vector3(target == 2 ? -Mathf.Abs(pinScale.x) : Mathf.Abs(pinScale.x), pinScale.y, pinScale.z);
            }
        }

        /// <summary>
        /// A hidden box may not have caught up with a new speaker yet, so the followed target's
        /// screen position is used when there is one.
        /// </summary>
        private float ScreenX()
        {
            Transform target = box != null && box.follow != null ? box.follow.target : null;
            Camera cam = Camera.main;
            if (target != null && cam != null)
                return cam.WorldToScreenPoint(target.position).x;
            return transform.position.x;
        }
    }
}
