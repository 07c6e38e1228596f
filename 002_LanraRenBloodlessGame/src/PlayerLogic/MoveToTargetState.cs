/*
 * Moves the player in a straight line to a target by interpolating the transform position, at a
 * given speed or the configured default, staying invulnerable throughout. It reports through the
 * callback whether it arrived. Begin fixes the start, distance and duration, and Update lerps
 * until done. End reports false if the state left before arriving.
 */
using System;
using LanraRen.Common.Utils;
using LanraRen.Common.Debugging;
using LanraRen.Common.Timers;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public class MoveToTargetState : PlayerActionStateBase
    {
        public override bool IsInvulnerable => true;//DO NOT TOUCH
        
        private Vector3 target;
        private Action<bool> callback;
        private float? speed;
        private bool flip;
        private string animation;
        private Vector3 startPos;
        private Vector3 distance;
        private float duration;
        private Stopwatch timer;
        private bool firedCallback;

        public MoveToTargetState(Vector3 target, Action<bool> callback, float? speed, bool flip, string animation)
        {
            this.target = target;
            this.callback = callback;
            this.speed = speed;
            this.flip = flip;
            this.animation = animation;
        }

        protected override void Begin()
        {
            var currPos = Body.transform.position;
            // Movement stays in the current plane: a Z change over 0.1 is dropped with a warning.
            if(Math.Abs(target.z - currPos.z) > 0.1f)
            {
                TalsaVikDebugging.LogWarning("Trying to move player along Z axis. This will be ignored.", Body);
                target.z = currPos.z;
            }
            Body.rb.velocity = Vector2.zero;
            startPos = currPos;
            distance = target - currPos;
            // With zero distance there is no animation or facing change, and duration becomes
            // zero.
            if (distance.magnitude > 0)
            {
                Body.animator.Play(animation ?? "cutscene_movement");
                var dir = (Vector2)distance.normalized;
                // flip mirrors only the horizontal facing.
                Body.LookVector = flip ? dir.WithX(-dir.x) : dir;
                Body.UpdateBodyFlip();
            }
            // Example: 4 units at speed 2 take 2 s. Without a given speed, the configured move
            // speed is used.
            duration = distance.magnitude / (speed ?? Context.Configs.MoveSpeed);
            timer = Stopwatch.CreateAndStart();
        }

        public override void Update()
        {
            // A zero duration finishes at once, avoiding a division by zero below.
            if (duration == 0)
            {
                OnMoveFinished();
                return;
            }
            // Clamped so the body ends exactly on the target.
            var t = Mathf.Min(1, timer.ElapsedSeconds / duration);
            base.Body.transform.position = Vector3.Lerp(startPos, target, t);
            if (t >= 1)
            {
                OnMoveFinished();
            }
        }

        /// <summary>
        /// Overrides the base reset so the move continues when control is taken away.
        /// </summary>
        public override void OnControlDisabled()
        {
            // do nothing, the target is still the same
        }
        
        private void OnMoveFinished()
        {
            // Set before ResetState so End does not also report a failed move.
            firedCallback = true;
            ResetState();
            callback?.Invoke(true);
        }

        protected override void End()
        {
            Body.animator.Play("idle");
            if (!firedCallback)
            {
                callback?.Invoke(false);
            }
        }
    }
}
