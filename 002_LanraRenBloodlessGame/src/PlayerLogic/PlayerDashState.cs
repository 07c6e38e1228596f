/*
 * Runs one dash. Begin normalises the direction, derives the duration from stat-modified distance
 * and speed, collects effect tags from the dash configs and buffs, sets the velocity and plays the
 * visuals. The dash is an active counter window for its whole length. A counter passes the
 * remaining time to PlayerCounterState; a dash that runs its full time passes to DashRecoverState.
 * ExitMode records why the state ended, so End knows whether to stop the body.
 */
using JammerTools.Common;
using LanraRen.BloodlessGame.Combat;
using LanraRen.Common.Timers;
using LanraRen.Common.Utils;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public class PlayerDashState : PlayerActionStateBase
    {
        private enum ExitMode
        {
            Finish,
            Counter,
            Cancel,
            Shove
        }

        /// <summary>
        /// Defaults to Cancel, so any exit not marked by Update, OnCountered or OnShovedBy is
        /// treated as a cancel.
        /// </summary>
        private ExitMode exit = ExitMode.Cancel;

        private Vector2 direction;
        private DashConfigs dashConfigs;
        private float dashDuration;
        private HashSet<string> tags;
        private LanraRen.Common.Timers.Stopwatch dashTimer;

        private IStat speedMod;
        private IStat distanceMod;

        public override bool IsCounterActive => true;
        public override bool HasCounterTag(string tag) => tags.Contains(tag);
        public override Vector2 DashDirection => direction;

        public PlayerDashState(Vector2 dir, DashConfigs configs)
        {
            this.direction = dir;
            dashConfigs = configs;
        }

        protected override void Begin()
        {
            // Stats must be found before Initialize, which reads Velocity and Distance through
            // them.
            FindStats();
            Initialize();
            UpdateDirection();
            dashTimer = LanraRen.Common.Timers.Stopwatch.CreateAndStart();
            Body.rb.velocity = direction * Velocity;

            Context.FireHitboxPing();

            TriggerDashVisuals();
        }

        private void FindStats()
        {
            speedMod = Context.Body.stats.GetStat("DashSpeedModifier");
            distanceMod = Context.Body.stats.GetStat("DashDistanceModifier");
        }

        private void Initialize()
        {
            // A zero input falls back to the current facing, unless still disarming is enabled;
            // then the dash stays stationary.
            if (!Context.Configs.stillDisarmEnabledVariable.IsUp && direction == Vector2.zero)
            {
                direction = Body.LookVector.normalized;
            }
            else direction = direction.normalized;

            // Example: distance 4 at velocity 20 gives a 0.2 second dash. A stationary dash uses
            // the fixed stillDashTime instead.
            dashDuration = IsStationary ? dashConfigs.stillDashTime : Distance / Velocity;
            tags = new HashSet<string>(dashConfigs.tags);
            foreach (var buff in Context.Body.buffs.AllBuffs.OfType<PlayerDashEffectTagBuff.Instance>())
            {
                var asset = buff.Asset;

                // A buff adds its tag when it has no requirement, or when its requirement tag is
                // present and its own tag is not. Buffs are checked in list order, so a tag added
                // by one buff can satisfy the requirement of a later one.
                if (string.IsNullOrEmpty(asset.requirement) || (tags.Contains(asset.requirement) && !tags.Contains(asset.tag)))
                {
                    tags.Add(asset.tag);
                }
            }
        }

        /// <summary>
        /// The config base values are scaled by the modifier stats found in FindStats.
        /// </summary>
        private float Velocity => speedMod.ApplyAsModifiers(dashConfigs.dashVel);
        private float Distance => distanceMod.ApplyAsModifiers(dashConfigs.dashDistance);

        private void TriggerDashVisuals()
        {
            Body.animator.Play(IsStationary ? "dash_still" : "dash");
            foreach (var trigger in dashConfigs.startTriggers) Body.idTrigger.FireTrigger(trigger);
            Body.UpdateBodyFlip();
            if (!IsStationary)
            {
                Body.idTrigger.FireTrigger("dash-moving-start");
                Body.triggers.DashStart.Invoke();
            }
            else
            {
                Body.idTrigger.FireTrigger("dash-stationary-start");
                Body.triggers.StationaryBlockStart.Invoke();
            }
        }

        /// <summary>
        /// Only an exact zero counts; after Initialize the direction is either normalised or zero.
        /// </summary>
        private bool IsStationary => direction.sqrMagnitude == 0;

        private void UpdateDirection()
        {
            // Facing changes only when the dash has a horizontal part; a purely vertical dash
            // keeps the old look vector.
            if (Mathf.Abs(direction.x) > 0)
                Body.LookVector = direction;
        }

        public override void Update()
        {
            // exit is set before ExitTo, so End reads Finish rather than the default Cancel.
            if (dashTimer.ElapsedSeconds >= dashDuration)
            {
                PlayerActionStateBase state = new DashRecoverState(direction, dashConfigs, tags);
                exit = ExitMode.Finish;
                ExitTo(state);
            }
        }

        protected override void End()
        {
            // Only a cancel halts the body and returns to idle. Finish, counter and shove exits
            // keep the velocity for the next state and play the stop trigger instead.
            if (exit == ExitMode.Cancel)
            {
                Body.rb.velocity = Vector2.zero;
                Body.animator.Play("idle");
            }
            else
                Body.animator.SetTrigger("dash_still_stop");
        }

        public override void OnShovedBy(IShover enemy, KnockbackPreset knockback)
        {
            // The shove exit is recorded before the base handler runs.
            exit = ExitMode.Shove;
            base.OnShovedBy(enemy, knockback);
        }

        public override void OnCountered(CounterContext result)
        {
            Debug.Log($"Countered: {result.hitbox} - Active: {result.hitbox.isActiveAndEnabled}", result.hitbox);
            exit = ExitMode.Counter;
            // Leftover dash time, never negative. Example: a 0.2 second dash countered at 0.15
            // seconds passes 0.05 to the counter state. At or past its end, the body is stopped
            // here.
            var remaining = Mathf.Max(dashDuration - dashTimer.ElapsedSeconds, 0); 

            if(remaining <= 0) Body.rb.velocity = Vector2.zero;
            ExitTo(new PlayerCounterState(result, tags, remaining));
        }
    }
}
