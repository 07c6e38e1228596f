/*
 * Spinner that cycles through a fixed array of labels. It shows the current label in a text field
 * and reports both the label and its index through events. Stepping past either end wraps when
 * wrapSelection is set and otherwise fails, which the base class turns into onFail.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.UI
{
    public class LabelListSpinnerElement : GenericSpinnerElement
    {
        public string[] labels;
        public bool wrapSelection;
        
        public TextMeshProUGUI label;
        public UnityEvent<string> onChanged;
        public UnityEvent<int> onChangedIndex;

        public int currentIndex { get; private set; }

        public string current
        {
            get
            {
                // An empty or missing list yields an empty string, so the OnChanged call in Start
                // still has text to show.
                if (labels == null || labels.Length == 0)
                {
                    return "";
                }
                
                return labels[currentIndex];
            }
        }

        private void Start()
        {
            OnChanged();
        }

        public void Set(int newIndex)
        {
            // Out-of-range and unchanged indices are ignored without raising any event.
            if (newIndex < 0 || newIndex >= labels.Length)
            {
                return;
            }

            if (newIndex == currentIndex)
            {
                return;
            }

            currentIndex = newIndex;

            OnChanged();
        }

        protected override bool OnNext()
        {
            // Example with three labels: index 2 steps to 0 with wrapSelection; without it, OnNext
            // returns false and nothing changes.
            if (currentIndex + 1 < labels.Length)
            {
                Set(currentIndex + 1);
            }
            else if  (wrapSelection)
            {
                Set(0);
            }
            else
            {
                return false;
            }

            return true;
        }

        protected override bool OnPrevious()
        {
            if (currentIndex - 1 >= 0)
            {
                Set(currentIndex - 1);
            }
            else if (wrapSelection)
            {
                Set(labels.Length - 1);
            }
            else
            {
                return false;
            }

            return true;
        }
        
        private void OnChanged()
        {
            label.text = current;
            onChanged.Invoke(current);
            onChangedIndex.Invoke(currentIndex);
        }
    }
}
