/*
 * Decides what a touch from a counterer unit becomes: a counter against the owning unit, a hit on
 * the toucher, or a block. OnTriggered is the single entry for both triggers and pings. It gates
 * on enable state, owner availability, earlier counters, the joint partner and multi-hit, then
 * branches on whether the toucher is countering. When countered, the hitbox asks its owner for a
 * CounterContext, stamps the participants on it and passes it to the toucher and to every
 * ICounterAction on this object. tookCounter and hasHit are cleared in OnEnable, so each
 * activation starts fresh.
 */
using LanraRen.Common.Interactables;
using LanraRen.Common.Utils;
using System;
using System.Linq;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.Combat
{
    using UnityEngine;
    using Debug = UnityEngine.Debug;

    public class CounterableHitbox : ObjectCheck<ICountererUnit>
    {
        /// <summary>
        /// Flag values, so one hitbox can both hit and be countered; HasAction tests a bit with a
        /// nonzero AND.
        /// </summary>
        [Flags]
        public enum Action
        {
            NoAction = 0,
            Hit = 1,
            TakeCounter = 2,
        }

        public enum EffectsTag
        {
            Sharp,
            Blunt,
            Fire,
        }

        public string id;
        public Action actions = Action.Hit | Action.TakeCounter;

        public EffectsTag effectsTag;
        public bool isOnCriticalFrame;
        public int hitDamage = 1;
        public bool overrideOwnerPivotForAnimation;
        public bool isLoosePart;
        public bool isStunHitbox;
        public bool disableMultiHit;
        public string dashTagRequirement;
        /// <summary>
        /// Used when the toucher is countering but lacks dashTagRequirement; the touch is re-run
        /// through this hitbox instead.
        /// </summary>
        public CounterableHitbox fallbackCounter;
        public CounterableHitbox jointHitbox;
        public Transform centerPivot;
        public Vector3 CenterPosition => centerPivot != null ? centerPivot.position : transform.position;
        public KnockbackPreset knockbackOverride;
        public UnityEvent OnHitEvent;
        public UnityEvent OnCounterEvent;
        public HitEffect[] effects;
        private ICounterableUnit owner;
        private ICounterAction[] counterActions;
        public bool IsProjectile => owner.IsProjectile;
        private bool tookCounter;
        private bool hasHit;

        /// <summary>
        /// Used by jointHitbox partners: once one side is countered, or has hit with multi-hit
        /// disabled, the other ignores triggers.
        /// </summary>
        private bool ActionSpent => isActiveAndEnabled && (tookCounter || (hasHit && disableMultiHit));

        public override void OnAwake()
        {
            // The owner can also be replaced later through SetOwner.
            owner = GetComponentInParent<ICounterableUnit>();
            counterActions = GetComponents<ICounterAction>();
        }
        private void OnEnable()
        {
            Debug.Log($"Enabled hitbox {gameObject.name} - {Time.frameCount}".WithColor(Color.magenta), gameObject);
            Debug.Log($"Took Counter Reset - ({gameObject.name})- {Time.frameCount}".WithColor(Color.magenta), gameObject);
            // Reset on each enable so a reused hitbox can be countered or hit again.
            tookCounter = false;
            hasHit = false;
        }

        private void OnDisable()
        {
            Debug.Log($"Disabled hitbox {gameObject.name}- {Time.frameCount}".WithColor(Color.magenta), gameObject);
        }

        protected override void OnPingFrom(ICountererUnit target)
        {
            OnTriggered(target);
        }

        protected override void OnTriggered(ICountererUnit target)
        {
            if (!isActiveAndEnabled)
            {
                return;
            }
            // Hitboxes without an owner ignore every touch.
            if (owner == null || owner.AttacksDisabled)
            {
                return;
            }
            // A countered hitbox ignores all further touches until it is disabled and enabled
            // again.
            if (tookCounter)
            {
                return;
            }

            if (jointHitbox != null && jointHitbox.ActionSpent)
            {
                Debug.Log($"Hitbox Hit in ({gameObject.name})  ignored from joint hitbox {jointHitbox.gameObject.name}- {Time.frameCount}".WithColor(Color.magenta), gameObject);
                return;
            }

            if (hasHit && disableMultiHit)
            {
                return;
            }

            Debug.Log($"Hitbox Triggered ({gameObject.name})- {Time.frameCount}".WithColor(Color.magenta), gameObject);

            // The counter path needs the toucher to be countering and this hitbox to allow
            // TakeCounter. For example, with actions = Hit only, a countering toucher falls
            // through to the else-if branch and is hit instead.
            var hitterHasCounter = target.HasCounter && HasAction(Action.TakeCounter);
            var critical = isOnCriticalFrame && target.IsCriticalEnabled;

            if (hitterHasCounter)
            {
                if (CheckMeetsRequirements(target))
                {
                    OnCounterHitBy(target, critical);
                    return;
                }
                // If the requirements fail and there is no fallback, nothing happens: the toucher
                // is neither countered nor hit.
                if (fallbackCounter != null)
                {
                    fallbackCounter.TryFallbackCounter(target);
                    return;
                }
            }
            else if (HasAction(Action.Hit))
            {
                // Set before the block check, so a blocked touch also counts toward
                // disableMultiHit.
                hasHit = true;
                if (!target.HasBlock)
                {
                    OnHitUnit(target);
                }
                else
                {
                    target.OnBlocked(this, owner);
                }
            }
        }

        /// <summary>
        /// Runs the full gate of the fallback hitbox, including its own dash tag and its own
        /// fallback.
        /// </summary>
        private void TryFallbackCounter(ICountererUnit target)
        {
            OnTriggered(target);
        }
        
        private bool CheckMeetsRequirements(ICountererUnit target)
        {
            // An empty requirement matches any counter.
            return string.IsNullOrEmpty(dashTagRequirement) || target.HasCounterTag(dashTagRequirement);
        }

        private void OnHitUnit(ICountererUnit target)
        {
            // Invulnerable targets get no damage, callbacks, events or effects, though hasHit is
            // already set.
            if (!target.IsInvulnerable)
            {
                if (hitDamage > 0)
                {
                    // Zero damage skips Health but still calls OnHitBy, whose last argument then
                    // tells it that no damage was dealt.
                    target.Get<Health>()?.TakeDamage(hitDamage);
                }
                target.OnHitBy(this, owner, hitDamage > 0);
                owner.OnHit(target);
                OnHitEvent?.Invoke();

                foreach (var effect in effects)
                {
                    effect.OnHit(target.gameObject);
                }
            }
        }

        private void OnCounterHitBy(ICountererUnit target, bool isCriticalFrame)
        {
            // Set first, so a touch that re-enters during the callbacks below returns early.
            tookCounter = true;
            // The owner decides the outcome flags; this hitbox then stamps the participants onto
            // the returned context before anyone else sees it.
            CounterContext context = owner.OnCounterHitBy(target, isCriticalFrame);
            context.counteredUnit = owner;
            context.countererUnit = target;
            context.hitbox = this;
            target.OnHitCounter(context);
            OnCounterEvent.Invoke();
            foreach (ICounterAction action in counterActions)
            {
                action.OnCounter(context);
            }
        }

        private bool HasHitAction => HasAction(Action.Hit);

        public void SetOwner(ICounterableUnit owner)
        {
            this.owner = owner;
        }

        public bool HasAction(Action action)
        {
            // For example, Hit|TakeCounter (3) AND TakeCounter (2) gives 2, which is greater than
            // 0.
            return (actions & action) > 0;
        }

        public Vector3 GetDirectionTo(Vector3 target)
        {
            // Without an owner this returns the raw offset, not a normalized direction.
            if (owner != null)
            {
                return owner.GetDirectionTo(target);
            }
            else
            {
                return target - transform.position;
            }
        }
    }
}
