/*
 * Shakes the position of overrideTarget, or of this transform when none is set, for either the
 * configured duration or one passed in.
 */
using JammerTools.Common;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

namespace LanraRen.Tweens
{
    public class Shake : MonoBehaviour
    {
        public Vector3 direction = new Vector3(1,0,0);
        public float duration = 0.3f;
        public float shake = 2;
        public Ease ease = Ease.Linear;
        public bool fadeOut = false;
        public Transform overrideTarget;

        public void Run()
        {
            RunFor(duration);
        }
        

        public void RunFor(float duration)
        {
            var target = overrideTarget;
            if (target == null)
            {
                target = transform;
            }
            // Strength is direction × shake, which is (2, 0, 0) with defaults; randomness is
            // passed as 0.
            target.DOShakePosition(duration, direction * shake,10,0,false, fadeOut)
                .SetEase(ease);
        }
    }
}
