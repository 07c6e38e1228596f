/*
 * On Start and after every tab change, moves the scroll content horizontally, using the position
 * of the TabPanel's active tab.
 */
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.Common.UI
{
    [RequireComponent(typeof(TabPanel))]
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollToShowTabs : MonoBehaviour
    {
        private TabPanel tabPanel;
        private ScrollRect scrollRect;

        private void Start()
        {
            tabPanel = GetComponent<TabPanel>();
            scrollRect = GetComponent<ScrollRect>();
            tabPanel.tabChangedEvent.AddListener(Refresh);
            Refresh();
        }

        private void Refresh()
        {
            SnapTo(tabPanel.ActiveTabEl.GetComponent<RectTransform>());
        }

        public void SnapTo(RectTransform target)
        {
            RectTransform content = scrollRect.content;
            // Pending layout is forced first, so the positions read below are current.
            Canvas.ForceUpdateCanvases();
            // Both points are taken in the scroll rect's local space. For example, content at x 0
            // and a target at x 300 give -300, which becomes the content's anchored x.
            Vector2 horDistance = (Vector2)scrollRect.transform.InverseTransformPoint(content.position)
                                  - (Vector2)scrollRect.transform.InverseTransformPoint(target.position);
            content.anchoredPosition = content.anchoredPosition.WithX(horDistance.x);
        }
    
    }
}
