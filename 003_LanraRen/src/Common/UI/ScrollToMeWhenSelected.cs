/*
 * Scrolls the enclosing ScrollRect so this element is visible when it becomes selected. If the
 * scroll rect has a ScrollCenterer, it takes over and centres the element. Otherwise SnapTo moves
 * the content just enough to bring the element and its padding inside the view. Down padding falls
 * back to the up padding unless useCustomPaddingForDown is set.
 */
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace LanraRen.Common.UI
{
    public class ScrollToMeWhenSelected : SelectionEffect
    {
        [FormerlySerializedAs("extraPadding")]
        public Vector2 _extraPadding = new Vector2(5f, 5f);
        public Vector2 _extraPaddingDown = new Vector2(5f, 5f);
        public bool useCustomPaddingForDown;

        public Vector2 ExtraPaddingUp => _extraPadding;

        public Vector2 ExtraPaddingDown
        {
            get
            {
                if (!useCustomPaddingForDown)
                    return _extraPadding;
                return _extraPaddingDown;
            }
        }

        private ScrollRect scrollRect;
        private RectTransform scrollRectTransform;
        private RectTransform rectTransform;
        private ScrollCenterer centerer;

        protected override void OnAwake()
        {
            // Needs a ScrollRect among the parents; without one, the lookups that follow throw.
            scrollRect = GetComponentInParent<ScrollRect>();
            centerer = scrollRect.GetComponent<ScrollCenterer>();
            scrollRectTransform = scrollRect.GetComponent<RectTransform>();
            rectTransform = GetComponent<RectTransform>();
        }

        protected override void OnApply(bool value)
        {
            if (value)
                ScrollToMe();
        }

        private void ScrollToMe()
        {
            // The overloaded == is used so destroyed or missing components count as null.
            if (centerer != null)
            {
                centerer.CenterOnItem(rectTransform);
                return;
            }

            SnapTo(rectTransform);
        }

        public void SnapTo(RectTransform target)
        {
            RectTransform content = scrollRect.content;

            // Flushes pending layout so the rects and positions read below are current.
            Canvas.ForceUpdateCanvases();

            var viewRect = scrollRectTransform.rect;
            var size = target.rect.size;

            // Both points are in the scroll rect's local space. The item's padded upper and lower
            // corners are then measured against the view rect.
            Vector2 itemCenterPosition = (Vector2) scrollRect.transform.InverseTransformPoint(target.position);
            Vector2 viewCenterPosition = (Vector2) scrollRect.transform.InverseTransformPoint(content.position);
            var itemUp = itemCenterPosition + (size * 0.5f + ExtraPaddingUp);
            var itemDown = itemCenterPosition - (size * 0.5f + ExtraPaddingDown);
            var offsetUp = viewCenterPosition - itemCenterPosition - (size * 0.5f + ExtraPaddingUp);
            var offsetDown = viewCenterPosition - (itemCenterPosition + viewRect.size) + (size * 0.5f + ExtraPaddingDown);
            var contentPosition = content.anchoredPosition;
            // An axis moves only if it scrolls and a padded edge lies outside the view. An item
            // left of centre gets its left edge aligned with the view's left; any other item gets
            // its right edge aligned with the view's right.
            if (scrollRect.horizontal && !(viewRect.Contains(itemUp.WithY(viewRect.center.y)) && viewRect.Contains(itemDown.WithY(viewRect.center.y))))
                contentPosition.x = itemCenterPosition.x < viewRect.center.x ? contentPosition.x + viewRect.xMin - itemDown.x : contentPosition.x + viewRect.xMax - itemUp.x;
            // Vertically, an item below the scroll rect's origin uses the bottom-aligning offset,
            // and any other item uses the top-aligning one.
            if (scrollRect.vertical && !(viewRect.Contains(itemUp.WithX(viewRect.center.x)) && viewRect.Contains(itemDown.WithX(viewRect.center.x))))
                contentPosition.y = itemCenterPosition.y < 0 ? offsetDown.y : offsetUp.y;
            content.anchoredPosition = contentPosition;
        }
    }
}
