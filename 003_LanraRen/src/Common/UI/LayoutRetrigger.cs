/*
 * Forces a layout rebuild of this RectTransform when triggered, and can repeat it on later frames.
 */
using JammerTools.Common;
using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.Common.UI
{
    public class LayoutRetrigger : MonoTrigger
    {
        public int repeats = 1;
        private RectTransform rectTransf;

        protected override void OnAwake()
        {
            rectTransf = GetComponent<RectTransform>();
        }

        protected override void OnTriggered()
        {
            if (repeats == 1)
            {
                TriggerOnce();
                return;
            }

            StartRetriggerChain(repeats);
        }

        /// <summary>
        /// Rebuilds now and, while repeats is above zero, again on the next frame with one fewer; a
        /// repeats value of 2 gives rebuilds on three frames in a row.
        /// </summary>
        private void StartRetriggerChain(int repeats)
        {
            TriggerOnce();

            if (repeats > 0)
            {
                Wait.OneFrameThenDo(() => { StartRetriggerChain(repeats - 1); });
            }
        }

        private void TriggerOnce()
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransf);
        }
    }
}
