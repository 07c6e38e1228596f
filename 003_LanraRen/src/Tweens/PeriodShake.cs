/*
 * Rocks the object about an axis in a looping DOTween sequence. Each loop is a burst of
 * periodRepeats back-and-forth swings separated by periodPause, followed by a longer pause before
 * the loop restarts. The sequence is built once in Start and can be restarted on re-enable. With
 * nonScaledTime it keeps running while Time.timeScale is 0, such as during a pause.
 */
using System;
using JammerTools.Common;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

namespace LanraRen.Tweens
{
    public class PeriodShake : MonoBehaviour
    {
        [Header("Tween")]
        public Vector3 direction = new Vector3(0,0,1);
        public Ease shakeEase = Ease.Linear;
        public float angle = 45;

        [Header("Repeats")]
        public float period = 1.0f; 
        public int periodRepeats =2;
        public float periodPause = 0.5f;
        public float pause = 0.5f;
        public Ease easeFunction = Ease.InOutCirc;
        
        public bool restartOnReenable;
        public bool nonScaledTime;
        private Sequence tween;

        private void Start()
        {
            tween = DOTween.Sequence();

            var rotationPlus = Quaternion.AngleAxis(angle, direction);
            var rotationMinus = Quaternion.AngleAxis(-angle, direction);
            
            // Each swing has four steps of a quarter period each; with period 1, every step lasts
            // 0.25 s.
            float periodFraction = period*0.25f;
            for (int i = 0; i < periodRepeats; i++)
            {
                var seq = DOTween.Sequence();
                seq.Append(transform.DORotateQuaternion(rotationPlus, periodFraction).SetEase(Ease.Linear));
                seq.Append(transform.DORotateQuaternion(rotationMinus, periodFraction).SetEase(Ease.Linear));
                seq.Append(transform.DORotateQuaternion(rotationMinus, periodFraction).SetEase(Ease.Linear));
                seq.Append(transform.DORotateQuaternion(rotationPlus, periodFraction).SetEase(Ease.Linear));
                seq.SetEase(shakeEase);
                
                tween.Append(seq);

                // No pause follows the last swing; with defaults the loop runs swing, 0.5 s,
                // swing, then the 0.5 s pause, for 3 s in all.
                if (i == periodRepeats - 1)
                {
                    continue;
                }

                tween.AppendInterval(periodPause);
            }

            tween.AppendInterval(pause);
            tween.SetDelay(UnityEngine.Random.Range(0,1)).SetRelative().SetEase(easeFunction).SetLoops(-1, LoopType.Restart);
            
            if (nonScaledTime)
            {
                tween.SetUpdate(UpdateType.Normal, true);
            }
        }

        private void OnEnable()
        {
            // OnEnable runs before Start on the first enable, while tween is still null, so only
            // later enables restart it.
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
