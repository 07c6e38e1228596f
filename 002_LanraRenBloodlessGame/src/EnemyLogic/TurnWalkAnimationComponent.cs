/*
 * Drives an enemy's walk animation and plays a turn animation whenever the horizontal sign of its
 * agent's velocity changes. It starts only after the agent begins moving. It keeps the step locked
 * until the walk loop has completed the required number of loops.
 */
using JammerTools.Common;
using NPBehave;
using LanraRen.Common.Xnode;
using System;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic {
    public class TurnWalkAnimationComponent : HitActionStepComponentBase {

        [Serializable]
        public class Parameters {
            public int requiredLoops;
            public bool playTurnAtStart;

            [FromIdSet]
            public string walkAnimation;
            [FromIdSet]
            public string turnAnimation;

            public string turnTrigger;
        }

        private Parameters parameters;
        private NavMeshAgent2D agent;

        public TurnWalkAnimationComponent(Parameters parameters) {
            this.parameters = parameters;
        }

        /// <summary>
        /// The step stays locked while fewer than requiredLoops walk loops have been counted.
        /// </summary>
        public override bool LockingStep => loopCount < parameters.requiredLoops;
        public bool IsMoving => Mathf.Abs(step.User.Body.agent.velocity.x) > 0.0f;

        protected override void Init() {

        }

        public override void Begin() {
            // Setup waits until there is horizontal movement, so the starting facing is taken from
            // an actual velocity.
            JammerTools.Common.Wait.UntilThenDo(() => IsMoving, () => {
                agent = step.User.Body.agent;
                facingRight = CheckFacingRight();
                if (parameters.playTurnAtStart)
                    OnDirectionChange();
                else PlayWalkingAnimation();
            }, null);
        }

        public override void Freeze() {
            step.User.Body.animationPlayer.Pause();
        }

        public override void Update() {
            // agent stays null until the wait in Begin completes, so direction checks start only
            // after setup.
            if (agent != null) CheckDirection();
        }

        private void CheckDirection() {
            bool facingRight = CheckFacingRight();
            if (facingRight != this.facingRight) {
                this.facingRight = facingRight;
                OnDirectionChange();
            }
        }

        /// <summary>
        /// A zero x velocity counts as not facing right. Stopping after moving right therefore
        /// counts as a direction change.
        /// </summary>
        private bool CheckFacingRight() => step.User.Body.agent.velocity.x > 0;

        private void OnDirectionChange() {
            if (!string.IsNullOrEmpty(parameters.turnTrigger))
                step.User.Body.IdTriggerContext.FireTrigger(parameters.turnTrigger);

            switchIndex++;
            // Each turn gets a new index, and the callback compares it with the latest one. Only
            // the most recent turn's end resumes walking, and earlier turn endings are ignored.
            int index = switchIndex;
            step.User.Body.animationPlayer.PlayOnce(parameters.turnAnimation, () => OnDirectionChangeAnimationOver(index));
        }

        private void OnDirectionChangeAnimationOver(int index) {
            if (index == switchIndex) {
                PlayWalkingAnimation();
            }
        }

        private void PlayWalkingAnimation() {
            step.User.Body.animationPlayer.PlayLooped(parameters.walkAnimation, OnLoop);
        }

        private void OnLoop() {
            // Counts each loop reported by the looped walk animation, which feeds LockingStep.
            loopCount++;
        }

        private bool facingRight;
        private int switchIndex;
        private int loopCount = 0;
    }
}
