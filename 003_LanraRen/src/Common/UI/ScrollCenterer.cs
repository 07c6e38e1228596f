using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.Common.UI
{
    /// <summary>
    /// Scrolls its ScrollRect so an item sits in the middle of the view, as far as the content
    /// allows without scrolling past its edges.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollCenterer : MonoBehaviour
    {
        public float duration = 0.25f;
        public Ease ease = Ease.OutQuad;

        private ScrollRect scrollRect;
        private Tween tween;

        private void Awake()
        {
            scrollRect = GetComponent<ScrollRect>();
        }

        public void CenterOnItem(RectTransform item, bool instant = false)
        {
            if (scrollRect == null)
                scrollRect = GetComponent<ScrollRect>();

            RectTransform content = scrollRect.content;
            RectTransform viewport = scrollRect.viewport != null ? scrollRect.viewport : (RectTransform) scrollRect.transform;

            // Layout must be current before rects and positions are read.
            Canvas.ForceUpdateCanvases();
            scrollRect.StopMovement();

            // Both centres in the viewport's local space.
            Vector2 viewCenter = viewport.rect.center;
            Vector2 itemCenter = viewport.InverseTransformPoint(item.TransformPoint(item.rect.center));
            Vector2 target = content.anchoredPosition + (viewCenter - itemCenter);

            target = ClampToContent(content, viewport, target);

            if (!scrollRect.horizontal)
                target.x = content.anchoredPosition.x;
            if (!scrollRect.vertical)
                target.y = content.anchoredPosition.y;

            tween?.Kill();
            if (instant || duration <= 0)
            {
                content.anchoredPosition = target;
                return;
            }

            tween = content.DOAnchorPos(target, duration).SetEase(ease).SetUpdate(true);
        }

        /// <summary>
        /// Limits the move so the content still covers the viewport on each axis where it is larger.
        /// </summary>
        private static Vector2 ClampToContent(RectTransform content, RectTransform viewport, Vector2 target)
        {
            Vector2 delta = target - content.anchoredPosition;
            Rect viewRect = viewport.rect;
            Rect contentRect = new Rect(
                (Vector2) viewport.InverseTransformPoint(content.TransformPoint(content.rect.min)),
                content.rect.size);

            for (int axis = 0; axis < 2; axis++)
            {
                if (contentRect.size[axis] <= viewRect.size[axis])
                {
                    delta[axis] = 0;
                    continue;
                }

                // The content's min edge must stay at or before the view's min edge, and its max
                // edge at or after the view's max edge.
                float minDelta = viewRect.max[axis] - contentRect.max[axis];
                float maxDelta = viewRect.min[axis] - contentRect.min[axis];
                delta[axis] = Mathf.Clamp(delta[axis], minDelta, maxDelta);
            }

            return content.anchoredPosition + delta;
        }
    }
}
