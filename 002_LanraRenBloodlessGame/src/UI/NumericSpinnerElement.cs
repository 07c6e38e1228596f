/*
 * Spinner over a float range from min to max in fixed steps. It displays the value as a whole
 * number between a prefix and suffix, and reports changes through onChanged.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.UI
{
    public class NumericSpinnerElement : GenericSpinnerElement
    {
        public float min;
        public float max = 100f;
        public float step = 5f;
        public string suffix;
        public string preffix;
        
        public TextMeshProUGUI label;
        public UnityEvent<float> onChanged;

        public float current { get; private set; }

        public void Start()
        {
            OnChanged();
        }

        public void Set(float newValue)
        {
            // Values outside the range, or equal to the current one, are dropped silently with no
            // event.
            if (newValue < min || newValue > max)
            {
                return;
            }

            if (newValue == current)
            {
                return;
            }

            current = newValue;

            OnChanged();
        }

        protected override bool OnNext()
        {
            // A step that would overshoot snaps to the limit first. With max 100, step 5 and
            // current 97, Next goes to 100, and the following Next returns false.
            if (current + step <= max)
            {
                Set(current + step);
            }
            else if (current != max)
            {
                Set(max);
            }
            else
            {
                return false;
            }

            return true;
        }

        protected override bool OnPrevious()
        {
            if (current - step >= min)
            {
                Set(current - step);
            }
            else if (current != min)
            {
                Set(min);
            }
            else
            {
                return false;
            }

            return true;
        }
        
        private void OnChanged()
        {
            // The cast truncates toward zero, so 7.9 shows as 7 while onChanged still receives
            // 7.9.
            var i = (int) current;
            
            label.text = $"{preffix}{i}{suffix}";
            onChanged.Invoke(current);
        }
    }
}
