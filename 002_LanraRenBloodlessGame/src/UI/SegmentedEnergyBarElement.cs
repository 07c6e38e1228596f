/*
 * One energy segment. SetT maps a 0 to 1 fill onto the image between fillStart and fillEnd. It
 * swaps to the full frame sprite only when the segment is completely filled.
 */
using UnityEngine;
using UnityEngine.UI;
using LanraRen.Basics.Utils;

namespace LanraRen.BloodlessGame.UI
{
    public class SegmentedEnergyBarElement : MonoBehaviour
    {
        public Image frameImage;
        public Image fillImage;
        public Sprite frameFullSprite;

        public float fillStart = 0.25f;
        public float fillEnd = 0.75f;

        private Sprite frameRegularSprite;

        private TrackedVariable<bool> isFull;

        private void Awake()
        {
            isFull = new TrackedVariable<bool>(false, OnIsFullChanged);
            frameRegularSprite = frameImage.sprite;
            OnIsFullChanged(false, false);
        }

        public void SetT(float t)
        {
            isFull.Value = t >= 1;
            // With the defaults, t 0.5 gives a fill amount of 0.5, and t 0 still shows 0.25.
            fillImage.fillAmount = Mathf.Lerp(fillStart, fillEnd, t);
        }

        private void OnIsFullChanged(bool a, bool isFull)
        {
            frameImage.sprite = isFull ? frameFullSprite : frameRegularSprite;
        }

    }
}
