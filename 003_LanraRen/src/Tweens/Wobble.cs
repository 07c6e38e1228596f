/*
 * Moves the object back and forth along a direction in an endless yoyo tween, in world or local
 * space, and can optionally ignore Time.timeScale.
 */
using JammerTools.Common;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

namespace LanraRen.Tweens
{
    public class Wobble : MonoBehaviour
    {
        public Vector3 direction = new Vector3(0, 1, 0);
        public float period = 2;
        public float scale = 1;
        public Ease easeFunction = Ease.InOutCirc;
        public bool restartOnReenable;
        public bool useLocalMove;
        public bool nonScaledTime;
        private Tween tween;
        
        private void Start()
        {
            if (!useLocalMove)
            {
                // Relative target, so the object travels direction × scale from where it starts (1
                // unit up with defaults) over period seconds.
                tween = transform.DOMove(direction * scale, period);
            }
            else
            {
                tween = transform.DOLocalMove(direction * scale, period);
            }
            tween.SetDelay(UnityEngine.Random.Range(0, 1))
                .SetRelative()
                .SetEase(easeFunction)
                .SetLoops(-1, LoopType.Yoyo);
            
            if (nonScaledTime)
            {
                tween.SetUpdate(UpdateType.Normal, true);
            }
        }

        private void OnEnable()
        {
            // Tween is still null on the first enable, since OnEnable runs before Start.
            if (tween != null && restartOnReenable)
            {
                tween.Restart();
            }
        }
        
        public void Stop()
        {
            tween.Kill();
        }
    }
}
