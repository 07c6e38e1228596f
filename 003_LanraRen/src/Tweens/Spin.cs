/*
 * Rotates the object continuously about an axis, working out the angle each frame from a timer
 * that restarts on every enable.
 */
using JammerTools.Common;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

namespace LanraRen.Tweens
{
    public class Spin : MonoBehaviour
    {
        public float period = 2;
        public Vector3 axis = new Vector3(0,0,1);
        private Tween tween;
        private Timer timer;
        private Quaternion startRotation;

        private void Update()
        {
            // The angle is 360 × elapsed / period, so with period 2, 0.5 s gives 90 degrees,
            // applied on top of the rotation captured in OnEnable.
            transform.localRotation = Quaternion.AngleAxis(360f * timer.ElapsedSeconds/period, axis) * startRotation;
        }

        private void OnEnable()
        {
            timer = Timer.CreateAndStart(false);
            startRotation = transform.localRotation;
        }
    }
}
