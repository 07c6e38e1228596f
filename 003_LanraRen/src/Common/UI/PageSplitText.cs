using TMPro;
using UnityEngine;

namespace LanraRen.Common.UI
{
    /// <summary>
    /// Shows text one page at a time. A single text is split into pages by the text component
    /// itself (its overflow set to Page); an array gives one page per entry. The page indicator,
    /// when set, shows the current page.
    /// </summary>
    public class PageSplitText : MonoBehaviour
    {
        public TextMeshProUGUI text;
        public PageIndicator pageIndicator;

        private string[] pages;
        private int pageCount = 1;

        public void SetText(string value)
        {
            pages = null;
            text.text = value;
            text.pageToDisplay = 1;
            text.ForceMeshUpdate();
            pageCount = Mathf.Max(1, text.textInfo.pageCount);
            ShowPage(0);
        }

        public void SetText(string[] values)
        {
            pages = values;
            pageCount = Mathf.Max(1, values.Length);
            ShowPage(0);
        }

        private void ShowPage(int index)
        {
            if (pages != null)
            {
                text.text = pages.Length > 0 ? pages[index] : string.Empty;
                text.pageToDisplay = 1;
            }
            else
            {
                // Text pages are numbered from 1.
                text.pageToDisplay = index + 1;
            }

            if (pageIndicator != null)
            {
                if (pageIndicator.Max != pageCount)
                    pageIndicator.Build(index, pageCount);
                else
                    pageIndicator.SetValue(index);
            }
        }
    }
}
