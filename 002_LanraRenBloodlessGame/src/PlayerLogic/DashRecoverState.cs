/*
 * Holds the player in the short recovery after a dash: the body drifts along the dash direction
 * while counter invincibility lasts, then stops and waits for recoverTime before returning to the
 * default state. One Stopwatch started in Begin drives all the timing. Counters are active while
 * elapsed time is under recoverInvicibility; after that, Update marks the state stopped, reports a
 * miss and lets the player act. A counter during the window exits to PlayerCounterState with the
 * same tags.
 */
using System.Collections.Generic;
using LanraRen.BloodlessGame.Combat;
using LanraRen.Common.Timers;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public class DashRecoverState : PlayerActionStateBase
    {
        private Vector2 direction;
        private DashConfigs dashConfigs;
        private HashSet<string> tags;
        private Stopwatch timer;
        private bool stopped;
        public override bool IsCounterActive
        {
            // Uses the same recoverInvicibility threshold as invincibleTimeOver, and both are
            // measured from Begin.
            get { return timer.ElapsedSeconds < dashConfigs.recoverInvicibility; }
        }

        public override bool HasCounterTag(string tag)
        {
            return tags.Contains(tag);
        }

        public override Vector2 DashDirection
        {
            get { return direction; }
        }

        public bool invincibleTimeOver
        {
            get { return timer.ElapsedSeconds > dashConfigs.recoverInvicibility; }
        }

        /// <summary>
        /// A zero direction counts as no dash, so no stop animation is played for it.
        /// </summary>
        public bool IsDash => DashDirection.magnitude > 0;
        public bool DidPerfectTiming { get; set; }
        public bool DidPartialBlock { get; set; }

        public DashRecoverState(Vector2 direction, DashConfigs dashConfigs, HashSet<string> tags)
        {
            this.direction = direction;
            this.dashConfigs = dashConfigs;
            this.tags = tags;
        }

        protected override void Begin()
        {
            timer = Stopwatch.CreateAndStart();
            // The drift speed comes from the configs, and End sets it back to zero.
            Body.rb.velocity = direction * dashConfigs.driftVel;
        }

        public override void Update()
        {
            // This is checked before stopped is set below, so the reset happens on a later frame
            // at the earliest. recoverTime is measured from Begin, not from the stop. Example:
            // with 0.2 s invincibility and 0.5 s recoverTime, the state ends about 0.5 s after
            // Begin.
            if (stopped && timer.ElapsedSeconds > dashConfigs.recoverTime)
            {
                ResetState();
            }
            if (!stopped && invincibleTimeOver)
            {
                stopped = true;
                if (IsDash)
                {
                    Body.animator.Play("dash_stop");
                }

                // Runs once, since stopped blocks this branch afterwards; reaching it means no
                // counter arrived during the window.
                Context.OnMiss();
            }
        }

        public override bool CanAct => stopped;

        public override void OnCountered(CounterContext result)
        {
            ExitTo(new PlayerCounterState(result, tags));
        }

        protected override void End()
        {
            Body.rb.velocity = Vector2.zero;
            Body.animator.ResetTrigger("dash_still_stop");
        }
    }
}
