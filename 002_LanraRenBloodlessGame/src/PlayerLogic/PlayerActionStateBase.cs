/*
 * Base for every player action state, plus the state machine that holds them. By default it
 * answers no to counter, block, shove, knockback, invulnerability and acting queries, and
 * subclasses override what they support. Events such as hits, shoves, portals and scripted moves
 * exit to the matching state here. ResetState and the machine's DefaultState make the same choice:
 * FreeMoveState when the player has control, otherwise PuppetState. States without support for
 * counter keyframes, counters or blocks throw when those are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraRen.Common.Debugging;
using LanraRen.Common.StateMachines;
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.Common;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public class PlayerActionStateBase : State<PlayerController, PlayerActionStateBase>
    {
        /// <summary>
        /// Action type lists that subclasses can return from ActionTypeFilter.
        /// </summary>
        protected ActionType[] _ActionTypeAttacks = { ActionType.Dash, ActionType.KiAttack };
        protected ActionType[] _ActionTypeDash = { ActionType.Dash };
        protected ActionType[] _System = new ActionType[1];
        public bool IsDoingDialogueMovement => this is MoveToTargetState;

        public virtual bool IsCounterActive => false;
        public virtual bool HasCounterTag(string tag) => false;
        public virtual bool IsBlockActive => false;
        public virtual bool IsShoved => false;
        public virtual bool IsKnockedBack => false;
        public virtual bool CanAct => false;

        /// <summary>
        /// Null means no restriction; see IsActionAllowed.
        /// </summary>
        protected virtual IEnumerable<ActionType> ActionTypeFilter => null;

        public virtual Vector2 DashDirection => Vector2.zero;

        public virtual void Update()
        {
        }

        public virtual void FixedUpdate()
        {
        }

        public virtual void OnControlEnabled()
        {
            // Any change in control drops the current action and picks the default state for the
            // new control status.
            ResetState();
        }

        public virtual void OnControlDisabled()
        {
            ResetState();
        }

        public virtual void OnTouchedScenePortal(ScenePortal scenePortal)
        {
            // The portal's own exit direction wins; without one, the player's input direction is
            // used.
            var direction = scenePortal.ExitDirection ?? Context.DirectionInput;
            ExitTo(new WalkToExitState(scenePortal, direction));
        }

        public virtual void MoveTo(Vector3 target, Action<bool> callback, float? speed, bool flip, string animation)
        {
            ExitTo(new MoveToTargetState(target, callback, speed, flip, animation));
        }

        public virtual void OnShootKeyframe()
        {
        }

        public virtual void OnCounterKeyframe()
        {
            // Only states that run a counter may receive this.
            throw new InvalidOperationException($"Shouldn't be triggering counter keyframe in this state ({GetType().Name})");
        }

        protected PlayerController Player => Context;
        protected PlayerBody Body => Context.Body;

        public int MinActionPriority => 0;

        /// <summary>
        /// Is the player currently invulnerable to external damage?
        /// </summary>
        public virtual bool IsInvulnerable => false;
        public virtual float SprintTime => 0f;
        public virtual KiAttack KiAttack => null;

        protected void ResetState()
        {
            if (Context.HasControl)
            {
                ExitTo(new FreeMoveState(Context.DefaultMover));
            }
            else
            {
                ExitTo(new PuppetState());
            }
        }

        public virtual bool IsActionAllowed(PlayerActionNodeBase action, ActionContext context) =>
            ActionTypeFilter == null || ActionTypeFilter.Any(t => action.HasType(t, context));

        protected bool TryAct(PlayerActionStateBase state, float cost)
        {
            // On failure the state stays as it is, and the no-stamina event fires if anything
            // listens.
            if (Body.stamina.TrySpend(cost))
            {
                ExitTo(state);
                return true;
            }

            Body.triggers.TriedDashWithNoStamina?.Invoke();
            return false;
        }

        public Vector2 GetWind()
        {
            return Body.windCheck.GetWindVector();
        }

        public void OnActionRequest(PlayerStateResultBase playerStateResultBase, ActionContext context)
        {
            // The result object builds the next state from the action context.
            ExitTo(playerStateResultBase.GenerateState(context));
        }

        // COUNTER LOGIC //

        public virtual void OnHitBy(CounterableHitbox hitbox, ICounterableUnit unit, bool tookDamage)
        {
            // A damaging hit grants hit invulnerability and fires hit effects; a hit without
            // damage only knocks back.
            if (tookDamage)
            {
                // Activate invulnerability flag
                Context.Body.health.SetInvulnerableTimer(Context.Configs.HitInvulnerableTime);
                FireHitEffects(hitbox);
            }

            // Get knockback direction
            Vector2 knockbackDirection = Body.transform.position - unit.Transform.position;
            knockbackDirection.Normalize();
            // A knockback preset on the hitbox replaces the configured default.
            var knockbackConfig = hitbox.knockbackOverride != null
                ? hitbox.knockbackOverride
                : Context.Configs.defaultKnockback;
            // calculate knockback parameters
            var time = knockbackConfig.HitKnockbackTime;
            var distance = knockbackConfig.HitKnockbackDistance;
            var hitStun = knockbackConfig.HitStunTime;
            // Records the game time of this hit in the shared variable.
            Context.Configs.lastHitVariable.Value = Time.time;

            // Starts with no delay, unlike a shove.
            ExitTo(new KnockbackState(knockbackDirection, distance, time, hitStun, tookDamage));
        }

        protected void FireHitEffects(CounterableHitbox hitbox)
        {
            Context.Body.idTrigger.FireTrigger("took-hit-damage");
            Context.Body.idTrigger.FireTrigger(GetEffectsTrigger(hitbox.effectsTag));
        }

        private string GetEffectsTrigger(CounterableHitbox.EffectsTag hitboxEffectsTag)
        {
            switch (hitboxEffectsTag)
            {
                case CounterableHitbox.EffectsTag.Sharp: return "took-hit-sharp";
                case CounterableHitbox.EffectsTag.Blunt: return "took-hit-blunt";
                case CounterableHitbox.EffectsTag.Fire: return "took-hit-fire";
                // Any tag other than the three listed throws.
                default: throw new ArgumentOutOfRangeException(nameof(hitboxEffectsTag), hitboxEffectsTag, null);
            }
        }

        public virtual void OnCountered(CounterContext context)
        {
            throw new InvalidOperationException("Shouldn't counter an enemy in state " + GetType().Name);
        }

        public virtual void OnEnduranceHit(EnemyEnduranceHitEventContext hitContext)
        {
            if (hitContext.isCritical)
            {
                // Any state fires this on a critical hit; KiAttackState adds its own handling on
                // top.
                Context.Body.idTrigger.FireTrigger("ki-critical");
            }
        }

        public virtual void OnShovedBy(IShover enemy, KnockbackPreset knockback)
        {
            // Restarts the shove countdown with the configured minimum interval.
            Context.shoveTimer.StartCountdown(Context.Configs.MinShoveInterval);
            // Get knockback direction
            Vector2 knockbackDirection = (Body.transform.position - enemy.transform.position);
            knockbackDirection.Normalize();

            // calculate knockback parameters
            var time = knockback.HitKnockbackTime;
            var distance = knockback.HitKnockbackDistance;
            var stun = knockback.HitStunTime;

            // A shove never counts as damage and starts after the configured shove delay.
            ExitTo(new KnockbackState(knockbackDirection, distance, time, stun, false, Context.Configs.shoveDelay));
        }

        public virtual void OnBlocked(CounterableHitbox counterableHitbox, ICounterableUnit unit)
        {
            // Only states with an active block may receive this.
            throw new InvalidOperationException("Shouldn't be blocking on this state (" + GetType().Name + ")");
        }
    }

    public class PlayerActionStateMachine : StateMachine<PlayerController, PlayerActionStateBase>
    {
        public override PlayerActionStateBase DefaultState
        {
            get
            {
                // Makes the same choice as ResetState.
                if (Context.HasControl)
                {
                    return new FreeMoveState(Context.DefaultMover);
                }

                return new PuppetState();
            }
        }
    }
}
