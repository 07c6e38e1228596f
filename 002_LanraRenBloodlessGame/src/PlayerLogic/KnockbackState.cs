/*
 * Pushes the player away at constant speed for knockbackDuration, after an optional delay. It then
 * holds a down pose until close to duration, plays a get-up, and returns to the default state once
 * duration has passed since the push began. tookDamage picks between the damage and shove
 * animations, and IsShoved is true only for shoves. All timing after the start uses
 * timeInKnockback, which StartKnockback creates; knockbackStarted stays false until then.
 */
using JammerTools.Common;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public class KnockbackState : PlayerActionStateBase
    {
        private Vector2 direction;
        private float distance;
        private float knockbackDuration;
        private float duration;
        private float speed;
        private Timer timeInKnockback;
        private bool tookDamage;
        private float delay;
        private bool isDown;
        private const float GetUpTime = 0.2f;
        public override bool IsShoved => !tookDamage;
        public override bool IsKnockedBack => true;
        public bool knockbackStarted => timeInKnockback != null;

        public KnockbackState(Vector2 direction, float distance, float knockbackDuration, float duration, bool tookDamage, float delay = 0)
        {
            this.direction = direction;
            this.distance = distance;
            this.knockbackDuration = knockbackDuration;
            this.duration = duration;
            this.tookDamage = tookDamage;
            this.delay = delay;
            // A constant speed that covers the distance in knockbackDuration. Example: 2 units
            // over 0.25 s gives 8 units per second.
            speed = distance/knockbackDuration;
            Debug.LogFormat("Shove for dir:{0}, dist:{1}, knockbackTime:{2}, duration:{3}", direction, distance, knockbackDuration, duration);
        }

        protected override void Begin()
        {
            Context.Body.rb.velocity = Vector2.zero;
            if (!tookDamage)
            {
                Context.Body.idTrigger.FireTrigger("shove-contact");
            }
            // With a non-zero delay the body stays still, and Update starts the push once
            // TimeInState exceeds the delay.
            if (delay == 0)
            {
                StartKnockback();
            }
        }

        private void StartKnockback()
        {
            timeInKnockback = Timer.CreateAndStart(false);
            Context.Body.rb.velocity = speed * direction;
            
            string animation = tookDamage ? "knockback" : "tomoe-shoved";
            Context.Body.animator.Play(animation);
            // The same animation is played again one frame later, but only if this state is still
            // active.
            Wait.OneFrameThenDo(() =>
            {
                if (IsActive)
                {
                    Context.Body.animator.Play(animation);
                }
            });
            Context.actionsController.OnPlayerKnockback();
        }

        public override void FixedUpdate()
        {
        }

        public override void Update()
        {
            if (!knockbackStarted)
            {
                if (TimeInState > delay)
                {
                    StartKnockback();
                }
                return;
            }

            // After the push the body stops, and the pose depends on the time left. Example: with
            // duration 1.0 s and knockbackDuration 0.3 s, knockdown plays from 0.3 s and
            // knockdown-up from 0.8 s. If less than GetUpTime remains when the push ends, neither
            // plays, since isDown is still false.
            if (timeInKnockback.ElapsedSeconds > knockbackDuration)
            {
                Context.Body.rb.velocity = Vector2.zero;
                // this is for animation reasons
                if (duration - timeInKnockback.ElapsedSeconds < GetUpTime)
                {
                    if (isDown)
                    {
                        isDown = false;
                        Context.Body.animator.Play("knockdown-up");
                    }
                }
                else
                {
                    if (!isDown)
                    {
                        // animation transition
                        isDown = true;
                        Context.Body.animator.Play("knockdown");
                    }
                }
            }
            // duration is counted from the push start, not from Begin, so any delay adds to the
            // state's length.
            if (timeInKnockback.ElapsedSeconds > duration)
            {
                ResetState();
            }
        }

        protected override void End()
        {
            Context.Body.animator.Play("idle");
        }
    }
}
