/*
 * Turns the user toward its target each frame until the timed fire point at aimTimeNormalized,
 * then writes the final aim to the blackboard. forceFire is set. With enabled false it neither
 * turns nor writes aim data, so has-aimed stays false as Begin left it.
 */
using NPBehave;
using LanraRen.BloodlessGame.Combat;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class AttackAimStepComponent : TimedStepComponent
    {
        private float aimTimeNormalized;
        private bool enabled;

        private Vector2 direction;
        private Vector3 position;

        protected override float normalizedFireTimeBase => aimTimeNormalized;

        protected override bool forceFire => true;

        public AttackAimStepComponent(float aimTimeNormalized, bool enabled)
        {
            this.aimTimeNormalized = aimTimeNormalized;
            this.enabled = enabled;
        }

        protected override void Init()
        {
        }

        public override void Begin()
        {
            // Reset at start so a value left from an earlier run does not read as a fresh aim.
            step.Blackboard.Set("has-aimed", false);
        }

        protected override void OnUpdate()
        {
            if (!fired && enabled)
            {
                (Vector3 dir, Vector3 pos) = step.CalculateInstantTargets(true);
                step.User.Body.seeker.SetLookDirection(dir);
            }
        }

        protected override void OnFired()
        {
            if (!enabled) return;
            (Vector3 dir, Vector3 pos) = step.CalculateInstantTargets(false);

            direction = dir;
            position = pos;

            // dir is narrowed to a Vector2, so its z is dropped first. attack-dir is that vector
            // at unit length, and attack-dist is its length.
            step.Blackboard.Set("attack-dir", direction.normalized);
            step.Blackboard.Set("attack-dist", direction.magnitude);
            step.Blackboard.Set("attack-pos", position);
            step.Blackboard.Set("has-aimed", true);
        }
    }
}
