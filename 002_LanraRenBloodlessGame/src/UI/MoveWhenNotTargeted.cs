/*
 * Slides this object between its authored spot and a marker as the parent inspectable becomes
 * targeted or not, tweening over animDuration. It moves toward the marker in world space and back
 * in local space.
 */
using DG.Tweening;
using UnityEngine;

using LanraRen.Common.ObjectInspection;


namespace LanraRen.BloodlessGame.UI
{
    public class MoveWhenNotTargeted : MonoBehaviour
    {
        public Transform positionWhenNotTargeted;
        public float animDuration = 0.2f;

        private Vector3 originalPosition;

        private void Start()
        {
            var inspectable = GetComponentInParent<MonoInspectableBase>();

            inspectable.OnTargeted.AddListener(() => OnTargetedChanged(true));
            inspectable.OnNotTargeted.AddListener(() => OnTargetedChanged(false));
            
            // Recorded before the jump to the marker; otherwise the return target would be the
            // marker itself.
            originalPosition = transform.localPosition;
            transform.position = positionWhenNotTargeted.position;
        }

        private void OnTargetedChanged(bool targeted)
        {
            if (!targeted)
            {
                transform.DOMove(positionWhenNotTargeted.position, animDuration);
            }
            else
            {
                transform.DOLocalMove(originalPosition, animDuration);
            }
        }
    }
}
