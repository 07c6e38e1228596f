/*
 * Popup that shows loading progress by setting the fill amount of an optional progress bar image;
 * without a bar, SetProgress does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.Common.UI
{
    public class LoadingScreenPopup : Popup
    {
        public Image progressBar;

        public void SetProgress(float loadProgress)
        {
            if (progressBar != null)
            {
                progressBar.fillAmount = loadProgress;
            }
        }
    }
}
