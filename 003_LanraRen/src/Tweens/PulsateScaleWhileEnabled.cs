/*
 * Pulses the object's scale up and back in an endless yoyo tween while the component is enabled,
 * and restores the captured scale when it is disabled.
 */
using JammerTools.Common;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

namespace LanraRen.Tweens
{
    public class PulsateScaleWhileEnabled : MonoBehaviour
    {
        public Vector3 scaleIncrease = new Vector3(1,1,1);
        public float scaleIncreaseMultiplier = 0.5f;
        public float period = 2;
        public Ease easeFunction = Ease.InOutCirc;
        public bool restartOnReenable;
        public bool nonScaledTime;
        private Tween tween;
        private Vector3 startScale;
        /// <summary>
        /// OnEnable runs before Start on the first enable, so this flag leaves the first tween to
        /// Start and lets later enables start a new one.
        /// </summary>
        private bool startFired = false;

        private void Start()
        {
            StartTween();
            
            startFired = true;
        }

        private void OnEnable()
        {
            if (startFired)
            {
                StartTween();
            }
        }

        private void StartTween() {
            startScale = transform.localScale;
            // Relative target: with defaults the scale grows by (0.5, 0.5, 0.5) over 2 s, then
            // yoyos back.
            tween = transform.DOScale(scaleIncrease * scaleIncreaseMultiplier, period);
            tween.SetDelay(UnityEngine.Random.Range(0, 1))
                .SetRelative()
                .SetEase(easeFunction)
                .SetLoops(-1, LoopType.Yoyo);

            if (nonScaledTime)
            {
                tween.SetUpdate(UpdateType.Normal, true);
            }
        }
        

        private void OnDisable()
        {
            Stop();
            // Killing the tween leaves the scale mid-pulse, so the scale captured in StartTween is
            // put back.
            transform.localScale = startScale;
        }
        
        private void Stop()
        {
            tween.Kill();
        }
    }
}
