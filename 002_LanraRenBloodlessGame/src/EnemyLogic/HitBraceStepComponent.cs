/*
 * Reacts to the first braced hit during the step by playing a freeze frame and stopping the seeker
 * for the freeze time, facing the target direction. While the freeze frame runs the step is
 * locked, and later braced hits are ignored. The handler is attached in Init and detached in
 * Finish.
 */
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic {
    public class HitBraceStepComponent : HitActionStepComponentBase {
        private bool didBraceFreeze = false;
        private bool isBracing;
        public override bool LockingStep => isBracing;

        protected override void Init() {
            step.User.KiHitBraced += OnHitBraced;
        }

        public override void Finish() {
            step.User.KiHitBraced -= OnHitBraced;
        }

        private void OnHitBraced() {
            if (didBraceFreeze) return;

            isBracing = true;
            step.User.Body.freezeFrame.DoFreezeFrame(() => isBracing = false);

            float freezeDuration = step.User.Body.freezeFrame.freezeTime;
            step.User.Body.seeker.StopFor(freezeDuration, step.TargetDirection);

            didBraceFreeze = true;
        }
    }
}
