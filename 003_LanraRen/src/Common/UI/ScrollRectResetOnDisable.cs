/*
 * Returns a ScrollRect to a fixed scroll position whenever this component is disabled, and
 * optionally also on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.Common.UI
{
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollRectResetOnDisable : MonoBehaviour
    {
        /// <summary>
        /// A normalized position, where (0, 1) is the left and top of the content.
        /// </summary>
        public Vector2 resetValue = new Vector2(0.0f, 1.0f);
        private ScrollRect scroll;

        public bool resetOnAwake = false;
        private void Awake()
        {
            scroll = GetComponent<ScrollRect>();
            if (resetOnAwake)
            {
                // With the option on, the initial position also matches resetValue.
                Reset();
            }
        }

        private void OnDisable()
        {
            Reset();
        }

        public void Reset()
        {
            scroll.normalizedPosition = resetValue;
        }
    }
}
