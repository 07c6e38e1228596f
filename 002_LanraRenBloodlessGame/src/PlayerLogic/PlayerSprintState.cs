/*
 * Sprints while the sprint input is held, blending from a starting movement to a target movement
 * over timeToTarget seconds of unbroken motion and draining stamina every frame. The buildup timer
 * restarts whenever the body stops, so the ramp starts over from the starting movement. Running
 * out of stamina or releasing the input resets the state. Movement itself is applied in
 * FixedUpdate through the mixer.
 */
using JammerTools.Common;
using LanraRen.Basics.Utils;
using LanraRen.Common.Movement;
using LanraRen.Common.Timers;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public class PlayerSprintState : PlayerFreeStateBase
    {
        private CharacterMovementMixer movementMixer;
        private PlayerConfigs.SprintParameters configs;

        /// <summary>
        /// Buildup progress is elapsed seconds over timeToTarget; it can exceed 1 and drives
        /// sprint_t. Example: 0.75 s into a 1.5 s buildup gives 0.5.
        /// </summary>
        private float tUnclamped => buildupTimer.ElapsedSeconds / configs.timeToTarget;
        private float t => Mathf.Clamp(tUnclamped, 0, 1);
        public override float SprintTime => tUnclamped;
        private IStat multiplierStat;

        /// <summary>
        /// The cost switches to the target rate once full speed is reached, then is scaled by the
        /// SprintCostModifier stat.
        /// </summary>
        private float baseCostPerSecond => hitTarget.Value ? configs.targetCostPerSecond : configs.buildUpCostPerSecond;
        private float currentCostPerSecond => baseCostPerSecond * multiplierStat.Value;

        TrackedVariable<bool> stopped;
        TrackedVariable<bool> hitTarget;

        private JammerTools.Common.Timer buildupTimer;
        private bool toIdle;

        public PlayerSprintState()
        {
            movementMixer = new CharacterMovementMixer();
        }


        protected override void Begin()
        {
            base.Begin();
            // An override preset, when present, replaces the configured sprint parameters.
            configs = Player.OverridePreset != null ? Player.OverridePreset.SprintParameters : Player.Configs.sprint;
            multiplierStat = Body.stats.GetStat("SprintCostModifier");
            stopped = new TrackedVariable<bool>(true, OnStoppedChanged);
            hitTarget = new TrackedVariable<bool>(false, OnHitTargetMovementChanged);
            movementMixer.SetMovements(configs.startingMovement, configs.targetMovement, 0);
            Context.Body.animator.SetBool("sprinting", true);
            ResetBuildup();
        }

        public override void Update()
        {
            base.Update();
            hitTarget.Value = t >= 1;

            // Once the target is hit, the speed stays at the full blend set by
            // OnHitTargetMovementChanged.
            if (!hitTarget.Value)
                RefreshSpeed();

            RefreshAnimation();

            if (!stopped.Value)
            {
                // Stamina is spent only while moving; a failed spend ends the sprint.
                if (!Context.Body.stamina.TrySpend(currentCostPerSecond * Time.deltaTime))
                {
                    toIdle = true;
                    ResetState();
                }
            }
            else
            {
                // While stopped, the buildup keeps restarting, so the speed stays at the start of
                // the ramp.
                ResetBuildup();
            }

            if (!Context.Body.inputRunner.IsHeld(InputCommand.Sprint))
            {
                toIdle = true;
                ResetState();
            }
        }

        public override void FixedUpdate()
        {
            movementMixer.DoFixedUpdateMove(Body, Player.DirectionInput, GetWind());
            // A speed of 0.01 or less counts as stopped.
            stopped.Value = Context.Body.GetSpeed() <= 0.01f;
        }

        protected override void End()
        {
            base.End();
            Context.Body.animator.SetBool("sprinting", false);
            Context.Body.animator.SetFloat("sprint_t", 0);
            // The velocity is kept when the sprint ends because of released input or empty
            // stamina, and zeroed for any other exit.
            if (!toIdle) Body.rb.velocity = Vector2.zero;
        }


        private void RefreshSpeed()
        {
            Context.Body.animator.SetFloat("move_speed_animation_multiplier", Mathf.Lerp(1, configs.animationSpeedMultiplier, t));

            movementMixer.SetMovementLerp(t);
        }

        private void RefreshAnimation()
        {
            Context.Body.animator.SetFloat("sprint_t", tUnclamped);
        }

        private void ResetBuildup()
        {
            buildupTimer = JammerTools.Common.Timer.CreateAndStart();
            hitTarget.Value = false;
        }

        private void OnStoppedChanged(bool a, bool isStopped)
        {
            if (isStopped) ResetBuildup();
            else Context.Body.idTrigger.FireTrigger("sprint_start");
        }

        private void OnHitTargetMovementChanged(bool a, bool hasHit)
        {
            // The new value is ignored, so sprint-max fires and the speed is refreshed on any
            // change this handler receives, including a reset back to false.
            Context.Body.idTrigger.FireTrigger("sprint-max");
            RefreshSpeed();
        }
    }
}
