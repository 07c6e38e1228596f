/*
 * When triggered, jumps angleChange degrees about axis and tweens back to the current rotation
 * over duration; From() makes the offset rotation the starting point.
 */
using DG.Tweening;
using JammerTools.Common;
using UnityEngine;

namespace LanraRen.BloodlessGame.Content
{
    public class KanaboSpin : MonoTrigger
    {
        public float angleChange = 25;
        public float duration = 1;
        public Vector3 axis = Vector3.forward;

        protected override void OnTriggered()
        {
            Quaternion dtarget = Quaternion.AngleAxis(angleChange, axis) * transform.rotation;
            transform.DORotateQuaternion(dtarget, duration).From();
        }
    }
}
