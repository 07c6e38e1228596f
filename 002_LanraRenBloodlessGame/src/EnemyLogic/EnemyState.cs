/*
 * Base state for an enemy's state machine, holding the shared reactions that each concrete state
 * inherits or overrides. Hits arrive through OnEnduranceHit, OnCounteredBy and the stagger and
 * knockback entry points. Each compares power or impact against the context's stagger armor,
 * drains endurance or stance health, fires body callbacks and triggers, and requests the next
 * state with ExitTo. Stance health reaching zero either advances to the next stance or leads to
 * defeat. DoStateReset picks a resting state from stance, defeat, player control and target
 * liveness, while helpers drive walk and idle animations and the chain-and-ball break effects.
 */
using System;
using LanraRen.BloodlessGame.Combat;
using LanraRen.Common.StateMachines;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using UnityEngine;
using Random = NPBehave.Random;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class EnemyState : State<EnemyImpl, EnemyState>
    {
        public EnemyBody Body => Context.Body;

        public virtual bool LockDirection => false;
        public virtual bool IsCombatState => true;
        public bool IsDoingDialogueMove => this is EnemyDialogueMoveState;
        public virtual bool AnimationsLocked => false;
        public virtual bool ShoveDisabled => false;
        public virtual bool AttackHitboxesDisabled => true;

        public virtual void Update()
        {
        }

        /// <summary>
        /// The default counter response is a failure; states that can be countered override this.
        /// </summary>
        public virtual CounterContext OnCounteredBy(ICountererUnit target, bool isCritical)
        {
            return CounterContext.Fail();
        }

        /// <summary>
        /// Each counter hit costs one stance health. At zero, a following stance means a disarm
        /// stagger, and no further stance means defeat. The counter event is fired last, after the
        /// next state has been requested, and carries isDefeat only in the defeat path.
        /// </summary>
        protected void OnCounterHitComplete(bool isCritical, Vector3 direction)
        {
            Context.HitsTaken++;
            Context.CurrentStance.Health--;

            var evt = new EnemyCounterHitEventContext();
            evt.isCritical = isCritical;
            evt.isFromStun = this is EnemyStunnedState;

            if (Context.CurrentStance.Health <= 0)
            {
                if (Context.TryAdvanceStance())
                {
                    Body.callbacks.stanceChanged.Invoke();
                    ExitTo(new EnemyStaggerState(direction, Body.DisarmKnockbackDistance, Body.DisarmStaggerTime,
                        null, true, true));
                }
                else
                {
                    evt.isDefeat = true;
                    OnDefeat(isCritical, direction);
                }
            }
            else
            {
                ExitTo(new EnemyStaggerState(direction, Body.DisarmKnockbackDistance, Body.DisarmStaggerTime,
                    null, true, true));
            }

            Context.FireCounterEvent(evt);
        }
        
        /// <summary>
        /// Uses the attacker's direction unchanged when it is non-zero. Otherwise it takes the
        /// negated blackboard "attack-dir" or, if that is absent, the offset from attacker to body,
        /// and normalizes it: an attacker at (2,0) and a body at (5,4) give (0.6,0.8).
        /// </summary>
        protected Vector3 CalculateHitDirection(ICountererUnit target)
        {
            var dir = target.direction;
            if (dir.magnitude == 0)
            {
                var blackboardAttackDir = Context.Blackboard.Get("attack-dir");
                if (blackboardAttackDir != null)
                    dir = -((Vector2) blackboardAttackDir);
                else
                    dir = Body.transform.position - target.transform.position;
                dir.Normalize();
            }

            return dir;
        }

        /// <summary>
        /// With farewellAttack configured the enemy gets one last attack state before defeat;
        /// otherwise it enters the defeated state directly.
        /// </summary>
        private void OnDefeat(bool isCritical, Vector3 direction)
        {
            if (Context.Configs.farewellAttack)
                ExitTo(new FarewellAttackState(direction, isCritical));
            else
                ExitTo(new EnemyDefeatedState(direction, isCritical, true));
        }

        public void ForceStun()
        {
            // Depletes endurance by positive infinity, then enters the stunned state with no
            // knockback.
            Body.enduranceStamina.Deplete(float.PositiveInfinity);
            ExitTo(new EnemyStunnedState(Vector2.zero, 0));
        }

        public virtual void TryStagger(int power, float duration)
        {
            // Equal power already staggers: power 2 against armor 2 passes, while 1 does not.
            if (power >= Context.StaggerArmor)
                ExitTo(new EnemyStaggerState(duration));
        }

        public virtual void TryKnockback(int power, Vector2 direction, float distance, float stunDuration,
            float? speedOverride)
        {
            if (power >= Context.StaggerArmor)
                ExitTo(new EnemyStaggerState(direction, distance, stunDuration, speedOverride, false));
        }

        public virtual EnemyEnduranceHitEventContext OnEnduranceHit(KiAttackHitbox hitter)
        {
            // Returns null with no effect when this is not a combat state or when either the state
            // or the context is invulnerable, so callers must handle null.
            if (!IsCombatState || IsInvulnerableState || Context.IsInvulnerable)
                return null;

            EnemyEnduranceHitEventContext evt = new EnemyEnduranceHitEventContext();
            evt.hitter = hitter;

            float knockbackDist = hitter.GetKnockbackFor(Context);
            Vector2 dir = hitter.GetHitDirectionFor(Body.transform.position);
            // Kept before the sign flip below so the stored impact direction follows the hitter's
            // original direction even when knockback is reversed.
            Vector2 dirForStamina = dir;

            // knockback negative inverts direction
            if (knockbackDist < 0)
            {
                knockbackDist = -knockbackDist;
                dir = -dir;
            }

            float damage = hitter.Damage;
            float stagger = hitter.Impact;

            evt.isStrongHit = damage > Context.Configs.strongHitThreshold;

            // Ki Critical
            if (Context.IsVulnerableToKiCritical && !hitter.disableCritical)
            {
                damage = hitter.CalculateDamage(Context.Configs.kiCriticalDamageBonus);
                stagger = Context.Configs.kiCriticalStagger;
                Body.IdTriggerContext.FireTrigger("ki-critical");
                Body.callbacks.kiCritical.Invoke();
                Context.DisableCritical();
                evt.isCritical = true;
            }
            else // Ki Hit !!!
            {
                // A normal hit while near a critical also cancels that critical.
                if (Context.IsNearKiCritical)
                    Context.DisableCritical();

                Body.callbacks.kiHitAny.Invoke();
            }

            // Captured before depleting so isStunHit is set only on the hit that causes the stun,
            // not on hits against an already stunned enemy.
            var wasStunned = Body.enduranceStamina.IsStunned;
            Body.enduranceStamina.Deplete(damage);

            Context.SetImpactDirection(dirForStamina);

            if (Body.enduranceStamina.IsStunned)
            {
                if (damage > 0)
                    Body.callbacks.kiHitStun.Invoke();

                // Stunned enemies are pushed at least StunKnockbackDistance: with a stun distance
                // of 2, a hit knockback of 0.5 becomes 2, while 3 stays 3.
                knockbackDist = Mathf.Max(Body.StunKnockbackDistance, knockbackDist);
                OnStunKnockback(knockbackDist, dir);

                if (!wasStunned)
                    evt.isStunHit = true;

                evt.hasStaggered = true;
            }
            // Impact and its general behaviour
            else
            {
                if (damage > 0)
                    Body.callbacks.kiHitNoStun.Invoke();

                // Impact at or above the stagger armor interrupts with a stagger; below it the
                // enemy braces and keeps its current state.
                if (stagger >= Context.StaggerArmor)
                {
                    if (damage > 0)
                        Body.callbacks.kiHitImpact.Invoke();

                    ExitTo(new EnemyStaggerState(dir, knockbackDist, Body.StaggerTime));
                    evt.hasStaggered = true;
                }
                else
                {
                    Body.callbacks.kiHitBraced.Invoke();
                    Context.OnKiHitBrace();
                }
            }

            // The strong or regular trigger fires only for damaging hits that led to a stun or a
            // stagger.
            if (damage > 0 && evt.hasStaggered)
            {
                if (evt.isStrongHit)
                    Body.IdTriggerContext.FireTrigger("ki-strong");
                else
                    Body.IdTriggerContext.FireTrigger("ki-regular");
            }

            Context.FireHitEvent(evt);

            return evt;
        }

        public virtual bool IsInvulnerableState => false;

        protected virtual void OnStunKnockback(float knockback, Vector2 knockbackDirection)
        {
            ExitTo(new EnemyStunnedState(knockbackDirection, knockback));
        }

        public virtual void OnStunChanged(bool stunned)
        {
        }

        public virtual void OnCombatActionFinished()
        {
        }

        public void OnEnabled()
        {
            DoStateReset();
        }

        public virtual void OnPlayerHasControlChanged(bool hasControl)
        {
            // Control changes are ignored once the last valid target is dead. Regaining control
            // does nothing here; only losing it pauses combat.
            var target = Context.LastValidTarget;
            if (target != null && target.IsAlive == false)
                return;
            
            if (!hasControl)
            {
                ExitTo(new EnemyCombatPausedState());
            }
        }

        public virtual void OnTargetUpdated()
        {
        }

        public virtual void Defeat()
        {
            var player = MonoScene.Current.GetSceneComponent<PlayerCharacter>();
            // The direction points from the player to the enemy and is locked as the custom
            // direction before the defeated state starts.
            var direction = (Body.transform.position - player.transform.position).normalized;
            Body.seeker.SetTarget(null);
            
            Context.LockCustomDirection(direction);
            ExitTo(new EnemyDefeatedState(direction, false, false));
        }

        public virtual void OnSpawnedByEncounter()
        {
            ExitTo(new EnemyArriveState());
        }

        public virtual void OnDialogueAnimationFinished()
        {
        }

        public virtual void DoDialogueMoveTo(Vector3 target, Action<bool> callback, float? speed, bool flip,
            string animation)
        {
            ExitTo(new EnemyDialogueMoveState(target, callback, speed, flip, animation));
        }

        public void DoStateReset()
        {
            // Checks run in order. No stance or a prior defeat disables the enemy, loss of player
            // control pauses it, a living target starts combat idle, and anything else falls back
            // to patrol.
            if (Context.CurrentStance == null || Context.WasDefeated)
                ExitTo(new EnemyDisabledState());
            else if (!MonoScene.Current.GetSceneComponent<PlayerCharacter>().HasControl)
                ExitTo(new EnemyCombatPausedState());
            else if (Context.Target != null && Context.Target.IsAlive)
                ExitTo(new EnemyCombatIdleState());
            else
                ExitTo(new EnemyPatrolState());
        }

        protected EnemyState BuildFleeState(Vector3 direction, bool wasCritical)
        {
            // Picks the fadeout flee variant when the context enables it, else the regular flee
            // state; both receive the same direction and critical flag.
            if (Context.RoguelikeFadeoutFleeEnabled)
                return new EnemyRoguelikeFadeoutFleeState(direction, wasCritical);
            else
                return new EnemyFleeState(direction, wasCritical);
        }

        protected void PlayIdleAnimation()
        {
            Context.Body.animationPlayer.PlayLooped(Body.dialogueCharacter.idleAnimation, null);
        }

        protected void SetMoveAnimation(bool isMoving, float radialVelocity)
        {
            if (isMoving)
            {
                // Positive radial velocity plays the walk animation. Zero or negative plays
                // "walk-backwards", so moving with zero radial velocity still uses the backwards
                // clip.
                if (radialVelocity > 0)
                    Body.animationPlayer.PlayLooped(Body.dialogueCharacter.walkAnimation, null);
                else
                    Body.animationPlayer.PlayLooped("walk-backwards", null);
            }
            else
                Body.animationPlayer.PlayLooped(Body.dialogueCharacter.idleAnimation, null);
        }

        public virtual void OnObjectDestroy()
        {
            ExitTo(new EnemyCleanupState(true));
        }

        public virtual void OnMoveStateChanged()
        {
            // Skipped while either the context or this state locks animations, so move changes do
            // not replace a locked clip.
            if (!Context.IsAnimationLocked && !AnimationsLocked)
                SetMoveAnimation(Context.IsMoving, Body.seeker.RadialVelocity);
        }

        public virtual void OnAttackHit(ICountererUnit target)
        {
        }

        protected void PerformChainEffects(Vector3 direction, bool wasCritical,
            Action callback, Action chainBreakCallback)
        {
            // Without a chain on the body, only callback runs. With a chain and an active ball,
            // the ball handles the break; with a chain but no ball, the chain breaks at once and
            // callback runs.
            var localChain = Context.Body.animationParameters.chainBallChain;
            if (localChain != null)
            {
                if (Context.ActiveBall != null)
                    PerformSpawnedChainBallEffects(direction, wasCritical, localChain, callback, chainBreakCallback);
                else
                {
                    Debug.Log("Break local chain");
                    localChain.Break();
                    callback?.Invoke();
                }
            }
            else
            {
                callback?.Invoke();
            }
        }

        private void PerformSpawnedChainBallEffects(Vector3 direction, bool wasCritical, SpriteChain localChain,
            Action callback, Action chainBreakCallback)
        {
            direction = (Body.transform.position - Context.ActiveBall.transform.position).normalized;

            // A critical hit, unless alwaysBreakChain is set, defers breaking the chain and
            // running callback until the ball reports its destruction. Otherwise the ball breaks
            // immediately and only chainBreakCallback runs, never callback.
            if (wasCritical && !Body.animationParameters.alwaysBreakChain)
            {
                Debug.Log("Full Ball Destroy");
                Context.ActiveBall.destroyedEvent.AddListener(() =>
                {
                    localChain.Break();
                    callback?.Invoke();
                });
            }
            else
            {
                Debug.Log("Just Break Chain");
                Context.ActiveBall.Break();
                chainBreakCallback?.Invoke();
            }
        }
    }
}
