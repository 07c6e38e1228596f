/*
 * Calls OnFired first at a start time and then at fixed intervals, all given as fractions of the
 * step duration plus an absolute start offset. Begin starts at once when the start time is zero;
 * otherwise Update waits until elapsed time passes it. Each Update or Finish fires at most once,
 * so a long frame delivers only one shot.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic {
    public abstract class MultiTimedStepComponent : HitActionStepComponentBase {
        protected abstract float normalizedStartTimeBase { get; }
        protected abstract float normalizedInterval { get; }
        protected abstract float repeats { get; }
        protected abstract void OnFired();
        
        protected bool started { get; private set; }
        protected int timesFired { get; private set; }
        public virtual float startTimeOffset => 0;
        protected float StartTimeAbsolute => startTimeOffset + step.Duration * normalizedStartTimeBase;
        protected float NextFireTime => StartTimeAbsolute + timesFired * normalizedInterval * step.Duration;
        

        public override void Begin() {
            if (StartTimeAbsolute == 0) {
                Start();
            }
        }

        public override void Update() {
            if (!started) {
                CheckStart();
                return;
            }
            
            CheckFire();
        }

        /// <summary>
        /// Finish checks for one more due shot, even when Start never ran.
        /// </summary>
        public override void Finish() {
            CheckFire();
        }

        private void CheckStart() {
            if (step.ElapsedSeconds > StartTimeAbsolute) {
                Start();
            }
        }

        private void CheckFire() {
            // repeats counts shots after the first; e.g. repeats 2, start 0.1 and interval 0.2 on
            // a 1 second step fire at 0.1, 0.3 and 0.5.
            if (step.ElapsedSeconds >= NextFireTime && timesFired < repeats + 1) {
                Fire();
            }
        }

        private void Fire() {
            timesFired++;
            OnFired();
        }

        private void Start() {
            timesFired = 0;
            started = true;
            Fire();
        }
    }
}
