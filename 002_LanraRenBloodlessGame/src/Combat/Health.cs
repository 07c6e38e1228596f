/*
 * Tracks integer hit points between 0 and max, plus invulnerability from a count of flags and an
 * optional countdown timer. Damage, heals and resets all clamp, then go through OnChange, which
 * mirrors the value into optional blackboard variables and raises Changed with the delta. Damage
 * that reaches zero calls Die, and dead objects ignore further damage and heals. Initialize must
 * run before any invulnerability call; Awake runs it, and it is public and guarded so other code
 * may call it earlier.
 */
using System;
using JammerTools.Common;
using LanraRen.Blackboards;
using LanraRen.Basics.Utils;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.Combat
{
    using UnityEngine;

    public class Health : MonoBehaviour
    {
        public UnityEvent OnDead;
        public UnityEvent OnCriticalHealth;
        public UnityEvent OnTookDamage;
        public UnityEvent OnTookDamageNonlethal;
        public UnityEvent OnHealed;
        public BoolEvent InvulnerableChanged;
        public BoolEvent TimedInvulnerableChanged;

        public event HealthMessageHandler Died;
        public event HealthChangeHandler Changed;
        public event Action<Health> MaxChanged;

        [FormerlySerializedAs("Max")] [SerializeField]
        private int max = 3;

        /// <summary>
        /// Health at or below this value counts as critical; with the default of 1, health 1 is
        /// critical.
        /// </summary>
        public int Critical = 1;
        private Timer invulnerableTimer;
        private int invulnerableFlags;
        public bool IsFull => Current == max;
        public int Current { get; private set; }
        public bool IsAlive { get; private set; }
        private TrackedVariable<bool> _isInvulnerable;
        public bool IsInvulnerable => _isInvulnerable.Value;
        public bool IsCritical => Current <= Critical;
        public int Max { 
            get => max;
            set { max = value; MaxChanged?.Invoke(this); }
        }
        private TrackedVariable<bool> _isTimedInvulnerable;
        
        public IntegerVariable currentHealthVariable;

        public FlagVariable isCriticalVariable;

        private bool initialized;
        void Awake()
        {
            Initialize();
        }

        public void Initialize()
        {
            // Guarded so that an early external call followed by Awake does not reset health a
            // second time.
            if (initialized) return;
            initialized = true;
            
            IsAlive = true;
            Current = max;

            if (currentHealthVariable != null)
            {
                currentHealthVariable.Value = Current;
            }
            
            _isInvulnerable = new TrackedVariable<bool>( false,
                FireInvulnerableChangedEvent);
            _isTimedInvulnerable = new TrackedVariable<bool>(false,
                FireTimedInvulnerableChangedEvent);
        }

        void Update()
        {
            // The expired timer is dropped and the conditions are re-evaluated, which may end
            // invulnerability.
            if (invulnerableTimer != null && invulnerableTimer.CoutdownOver)
            {
                invulnerableTimer = null;
                OnInvulnerableConditionsUpdated();
            }
        }

        public void TakeDamage(int hitDamage)
        {
            if (!IsAlive)
                return;

            var lastHealth = Current;
            // Example: Current 3 with damage 5 clamps to 0, passes a delta of -3, then calls Die.
            // Negative damage raises health, but never above max.
            Current = Mathf.Clamp(Current - hitDamage, 0, max);
            OnChange(Current - lastHealth);
            OnTookDamage?.Invoke();
            // OnTookDamage fires before the death or nonlethal events, and it also fires for zero
            // damage that changed nothing.
            if (Current == 0)
            {
                Die();
            }
            else
            {
                OnTookDamageNonlethal?.Invoke();
                if (IsCritical)
                {
                    OnCriticalHealth?.Invoke();
                }
            }
        }

        private void OnChange(int delta)
        {
            if (currentHealthVariable != null)
            {
                currentHealthVariable.Value = Current;
            }
            // The second argument is the change, e.g. 3 to 1 passes -2.
            Changed?.Invoke(this, delta);

            if (isCriticalVariable)
            {
                if (IsCritical)
                {
                    isCriticalVariable.Raise();
                }
                else
                {
                    isCriticalVariable.Reset();
                }
            }
        }

        public void ResetTo(int value)
        {
            var lastHealth = Current;
            // Unlike TakeDamage, this also works on dead objects, and it never calls Die or
            // revives; IsAlive stays as it was.
            Current = Mathf.Clamp(value, 0, max);
            OnChange(Current - lastHealth);
        }

        private void Die()
        {
            IsAlive = false;
            Died?.Invoke(this);

            OnDead?.Invoke();
        }
        
        public void SetToMax()
        {
            var lastHealth = Current;
            // Fills health without reviving; a dead object keeps IsAlive false.
            Current = max;
            OnChange(Current - lastHealth);
        }

        public void Heal(int healAmount)
        {
            if (!IsAlive)
                return;

            var lastHealth = Current;
            Current = Mathf.Clamp(Current + healAmount, 0, max);
            OnChange(Current - lastHealth);
            OnHealed?.Invoke();
        }

        public void AddInvulnerable()
        {
            // The flags count nested requests: two Adds need two Removes before the count returns
            // to 0.
            invulnerableFlags++;
            OnInvulnerableConditionsUpdated();
        }

        public void RemoveInvulnerable()
        {
            invulnerableFlags--;
            OnInvulnerableConditionsUpdated();
        }

        public void ResetInvulnerable()
        {
            invulnerableFlags = 0;
            invulnerableTimer = null;
            OnInvulnerableConditionsUpdated();
        }

        public void SetInvulnerableTimer(float hitInvulnerableTime)
        {
            // Replaces the timer only when the new time exceeds what remains, so a short window
            // never cuts a longer one. For example, with 0.8 remaining, a request for 0.5 keeps
            // the old timer.
            if (invulnerableTimer == null || invulnerableTimer.CountdownRemaining < hitInvulnerableTime)
            {
                invulnerableTimer = Timer.CreateWithCountdown(hitInvulnerableTime, false);
                OnInvulnerableConditionsUpdated();
            }
        }

        public void OnInvulnerableConditionsUpdated()
        {
            // Invulnerable if any flag is held or a timer is running; the timed variable tracks
            // the timer alone.
            _isInvulnerable.Value = invulnerableFlags > 0 || invulnerableTimer != null;
            _isTimedInvulnerable.Value = invulnerableTimer != null;
        }


        /// <summary>
        /// The tracked-variable callbacks forward only the new value to the UnityEvents.
        /// </summary>
        private void FireInvulnerableChangedEvent(bool previousValue, bool newValue)
        {
            InvulnerableChanged.Invoke(newValue);
        }

        private void FireTimedInvulnerableChangedEvent(bool previousValue, bool newValue)
        {
            TimedInvulnerableChanged.Invoke(newValue);
        }
    }
}
