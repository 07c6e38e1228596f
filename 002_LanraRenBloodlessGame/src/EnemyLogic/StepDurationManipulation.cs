/*
 * Changes how long a step runs, using one countdown created at Begin. Hold keeps the step locked
 * until the countdown ends, Interrupt asks the step to stop when it ends, and HoldAndInterrupt
 * does both. All modes report the duration, but only the interrupting modes also report it as an
 * override.
 */
using System;
using JammerTools.Common;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic {
    public class StepDurationManipulation : HitActionStepComponentBase {
        public enum Mode {
            Hold,
            Interrupt,
            HoldAndInterrupt,
        }

        private readonly Mode mode;
        private readonly float duration;
        private Timer timer;

        /// <summary>
        /// All three modes report the configured duration; an unlisted mode throws.
        /// </summary>
        public override float? CalculateDuration() {
            return mode switch {
                Mode.Hold => duration,
                Mode.Interrupt => duration,
                Mode.HoldAndInterrupt => duration,
                _ => throw new ArgumentOutOfRangeException()
            };
        }

        public override float? CalculateDurationOverride() {
            return mode switch {
                Mode.Hold => null,
                Mode.Interrupt => duration,
                Mode.HoldAndInterrupt => duration,
                _ => throw new ArgumentOutOfRangeException()
            };
        }

        /// <summary>
        /// Modes that read the timer need Begin to have created it before this is queried.
        /// </summary>
        public override bool LockingStep => mode switch {
            Mode.Hold => !timer.CoutdownOver,
            Mode.Interrupt => false,
            Mode.HoldAndInterrupt => !timer.CoutdownOver,
            _ => throw new ArgumentOutOfRangeException()
        };

        /// <summary>
        /// Interrupt ignores the countdown for locking but requires a stop once it is over.
        /// </summary>
        public override bool RequireStop => mode switch {
            Mode.Hold => false,
            Mode.Interrupt => timer.CoutdownOver,
            Mode.HoldAndInterrupt => timer.CoutdownOver,
            _ => throw new ArgumentOutOfRangeException()
        };

        public StepDurationManipulation(Mode mode, float duration) {
            this.mode = mode;
            this.duration = duration;
        }

        public override void Begin() {
            timer = Timer.CreateWithCountdown(duration, false);
        }
    }
}
