/*
 * Briefly pauses the Animator on this GameObject, then restores the speed it had at Awake, raises
 * FreezeFrameDown and runs queued callbacks. DoFreezeFrame zeroes the speed and starts a
 * countdown; Update polls it each frame and ends the freeze once it expires.
 */
using JammerTools.Common;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.Common.Timers
{
    public class LocalFreezeFrame : MonoBehaviour
    {
        public float freezeTime = 0.05f;
        public UnityEvent FreezeFrameUp;
        public UnityEvent FreezeFrameDown;

        private Animator animator;
        private float defaultSpeed;
        private Timer timer;
        private bool frozen;
        private Action callback;

        private void Awake()
        {
            animator = GetComponent<Animator>();
            defaultSpeed = animator.speed;
            timer = Timer.CreateStopped();
            frozen = false;
        }

        public void DoFreezeFrame(Action callback = null)
        {
            if (!frozen)
            {
                animator.speed = 0;
            }

            // Calling again mid-freeze restarts the countdown, extending the pause.
            timer = Timer.CreateWithCountdown(freezeTime);
            // Callbacks from every call pile up, and they all run once when the freeze ends.
            this.callback += callback;
            frozen = true;

            FreezeFrameUp.Invoke();
        }

        private void Update()
        {
            if (frozen && timer.CoutdownOver)
            {
                frozen = false;
                animator.speed = defaultSpeed;
                FreezeFrameDown.Invoke();
                callback?.Invoke();
                callback = null;
            }
        }
    }
}
