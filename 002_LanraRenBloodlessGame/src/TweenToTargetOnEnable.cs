/*
 * Each time the object is enabled, tweens it from its Awake position to the target's Awake
 * position. Disabling snaps it back and kills a running tween.
 */
using DG.Tweening;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
    public class TweenToTargetOnEnable : MonoBehaviour
    {
        public Transform targetRef;

        public float duration = 1;
        public Ease ease = Ease.Linear;
        private Vector3 startPos;
        private Vector3 targetPos;
        private Tweener tween;

        private void Awake()
        {
            startPos = transform.position;
            // The target position is captured once, so later moves of targetRef are ignored.
            targetPos = targetRef.position;
        }

        private void OnEnable()
        {
            tween = transform.DOMove(targetPos, duration).From(startPos).SetEase(ease);
        }

        private void OnDisable()
        {
            transform.position = startPos;
            if (tween != null && tween.IsActive())
                tween.Kill();
        }
    }
}
