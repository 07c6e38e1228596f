/*
 * Foliage that reacts to a counter-capable unit, to attack hitboxes and to bodies brushing through
 * it by firing animator triggers and UnityEvents. The tracked unit comes from the PlayerChecker's
 * TargetChanged event when one is assigned, otherwise from this object's own trigger enter and
 * exit. While a unit is tracked, each trigger-stay step watches for its HasCounter flag switching
 * from false to true and treats that edge as a hit, which may loot once and shove the unit back.
 * Slashes accumulate power toward slashHP, after which the foliage ignores further entries and
 * hits.
 */
using System;
using JammerTools.Common;
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.EnemyLogic;
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.Effects
{
    public class Foliage : MonoBehaviour, IShover, ITriggerProvider
    {
        [SerializeField] private string collisionTrigger = "collision";
        [SerializeField] private string slashTrigger = "slashed";
        [SerializeField] private string slashHitTrigger = "slashHit";
        [SerializeField] private string hitTrigger = "hit";
        [SerializeField] private string collectTrigger = "collect";

        [SerializeField] private bool canBeSlahed;
        [SerializeField] private int slashHP = 1;
        [SerializeField] private int requiredSlashPower = 1;
        [SerializeField] private PlayerChecker playerChecker;
        [SerializeField] private bool shoveBackOnHit;

        // Shove Stuff
        [SerializeField] private float shoveDistance = 3;

        // Events
        [SerializeField] private KnockbackPreset shoveKnockback;
        public UnityEvent slashedEvent;
        public UnityEvent slashHitEvent;
        public UnityEvent hitEvent;
        public UnityEvent lootedEvent;

        private Animator _animator;
        private ICountererUnit _unit;
        /// <summary>
        /// HasCounter as seen on the previous check, so a counter held over many frames counts as a
        /// single hit.
        /// </summary>
        private bool _wasHitting;
        /// <summary>
        /// Set on the first hit and never cleared, so loot is offered at most once per instance.
        /// </summary>
        private bool _dropTested;
        private bool _slashed;
        private int _slashHits;

        /// <summary>
        /// Listeners using this foliage as a trigger source get the loot event, not the hit event.
        /// </summary>
        UnityEvent ITriggerProvider.Trigger => lootedEvent;

        Transform IShover.transform => transform;

        private void Awake()
        {
            _animator = GetComponent<Animator>();

            if (playerChecker != null)
            {
                playerChecker.TargetChanged += OnPlayerChanged;
            }
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            // Runs for any collider staying inside while a unit is tracked, not only the unit's
            // own.
            if (_unit != null)
            {
                CheckDashing();
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (_slashed)
            {
                return;
            }

            // Either registers the player instantly or not at all
            if (playerChecker == null)
            {
                var playerMatch = other.GetComponent<ICountererUnit>();
                if (playerMatch != null)
                {
                    OnPlayerChanged(playerMatch);
                }
            }


            // A hitbox with the Hit action counts as one point of slash power; any other solid
            // collider only plays the bump animation, and other trigger colliders do nothing.
            var countereableHitBox = other.GetComponent<CounterableHitbox>();
            if (countereableHitBox != null && countereableHitBox.HasAction(CounterableHitbox.Action.Hit))
            {
                TrySlash(1);
            }
            else if (!other.isTrigger)
            {
                OnBumped();
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            // Clears the unit only when the leaving collider belongs to it; with a PlayerChecker
            // assigned, that checker alone decides.
            if (playerChecker == null && other.GetComponent<ICountererUnit>() == _unit)
            {
                OnPlayerChanged(null);
            }
        }

        private void CheckDashing()
        {
            if (_slashed)
            {
                return;
            }


            if (_unit.HasCounter && !_wasHitting)
            {
                OnHit();
            }

            _wasHitting = _unit.HasCounter;
        }

        public void OnHit()
        {
            _animator.SetTrigger(hitTrigger);
            // Clearing a pending bump trigger keeps the collision animation from playing after the
            // hit reaction.
            _animator.ResetTrigger(collisionTrigger);
            hitEvent.Invoke();
            TryDrop();

            // Shove back
            if (shoveBackOnHit && _unit.CanBeShoved)
            {
                _unit.OnShovedBy(this, shoveKnockback);
            }
        }

        private void TryDrop()
        {
            if (_dropTested)
            {
                return;
            }

            _dropTested = true;
            lootedEvent?.Invoke();
            _animator.SetTrigger(collectTrigger);
        }

        private void OnPlayerChanged(ICountererUnit obj)
        {
            _unit = obj;
            // A newly assigned unit is checked at once, so one already countering when it arrives
            // counts as a hit immediately.
            if (obj != null)
            {
                CheckDashing();
            }
            else
            {
                // Forgetting the old state makes the next unit's counter register as a fresh
                // rising edge.
                _wasHitting = false;
            }
        }

        public void TrySlash(int power)
        {
            if (!canBeSlahed || _slashed)
            {
                return;
            }

            // Power is never reset; e.g. slashHP 3 with power 1: the first two calls play the
            // slash-hit reaction and the third kills the foliage.
            _slashHits += power;
            if (_slashHits >= slashHP)
            {
                // Foliage is dead
                _slashed = true;
                OnSlashed();
            }
            else
            {
                OnSlashHit();
            }
        }

        private void OnSlashHit()
        {
            if (!string.IsNullOrEmpty(slashHitTrigger))
            {
                _animator.SetTrigger(slashHitTrigger);
            }

            slashHitEvent.Invoke();
        }

        private void OnBumped()
        {
            _animator.SetTrigger(collisionTrigger);
        }

        private void OnSlashed()
        {
            // Pending bump and slash-hit triggers are cleared so they don't play after the slash
            // animation.
            _animator.ResetTrigger(collisionTrigger);
            _animator.ResetTrigger(slashHitTrigger);
            _animator.SetTrigger(slashTrigger);
            slashedEvent.Invoke();
        }
    }
}
