/*
 * Tracks a regenerating stamina pool with a stun state. Costs go through CanSpend/TrySpend or
 * straight to Deplete, and draining to zero stuns when stunWhenEmpty is set. Update dispatches by
 * state: regen after a post-spend cooldown, stun recovery after stunTime or by refilling to full,
 * nothing in infinite mode. InfinityConditionUp/Down act as a counter, so overlapping infinite
 * sources each need their own Down.
 */
using LanraRen.Common.Timers;
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.Combat
{
    public class Stamina : MonoBehaviour
    {
        public enum State
        {
            Regular, Stunned, Ifinite
        }

        public enum StunMode
        {
            FixedTime, StunUntilFull
        }

        [SerializeField]
        private float max = 100f;
        public float fillPerSecond = 20f;
        public float fillCooldownAfterSpend = .5f;
        [SerializeField]
        private bool canOverSpend = true;
        [SerializeField]
        private bool stunWhenEmpty = true;
        public float stunTime = 1f;
        public float stunnedFillPerSecond = 15f;

        [SerializeField]
        private UnityEvent OnUnstunnedEvent;

        [SerializeField]
        private UnityEvent OnStunnedEvent;

        [SerializeField]
        private UnityEvent OnSpendEvent;

        [SerializeField]
        private StunMode stunMode;

        private State state;

        public System.Action<bool> StunChanged;
        public System.Action<Stamina> MaxChanged;

        private bool IsFixedTimeStun => stunMode == StunMode.FixedTime;
        private bool IsStunTillFull => stunMode == StunMode.StunUntilFull;

        private Stopwatch stunTimer = Stopwatch.CreateWithInfiniteElapsed();
        private Stopwatch lastSpend = Stopwatch.CreateWithInfiniteElapsed();

        /// <summary>
        /// Infinite mode reports max whatever is stored, so Fill is 1 and IsFull is true
        /// throughout.
        /// </summary>
        public float Current => IsOnInfiniteMode ? max : _current;
        public bool IsStunned => state == State.Stunned;
        public float Fill => Current / max;
        public bool IsFull => Current >= max;

        /// <summary>
        /// Stun progress from 0 to 1: FixedTime uses elapsed over stunTime, so 0.5 s of a 1 s stun
        /// gives 0.5; StunUntilFull uses the fill ratio; outside a stun it is 1.
        /// </summary>
        public float StunAlpha => IsStunned ?
            stunMode switch
            {
                StunMode.FixedTime => stunTimer.ElapsedSeconds / stunTime,
                StunMode.StunUntilFull => Current / max,
                _ => throw new System.IndexOutOfRangeException(),
            }
            : 1f;

        public float Max => max;
        public bool IsOnInfiniteMode => _infinityCounter > 0;
        public bool fillOnUnstun;
        private float _current;

        public void RecoverToMax()
        {
            // Unstunning first keeps Recover from seeing a stun, so the unstun events fire once.
            if (IsStunned) Unstun();
            Recover(max);
        }

        public void Recover(float amount)
        {
            _current += amount;
            _current = Mathf.Clamp(_current, 0f, max);
            // A fixed-time stun ends on any recovery, however small; a stun-until-full stun ends
            // only at max.
            if (IsStunned)
            {
                if (IsFixedTimeStun) Unstun();
                else if (IsStunTillFull)
                {
                    if (Current >= max) Unstun();
                }
            }
        }

        public void ResetTo(float value)
        {
            _current = Mathf.Clamp(value, 0f, max);
            if (IsStunned)
            {
                if (IsFixedTimeStun) Unstun();
                else if (IsStunTillFull)
                {
                    if (Current >= max) Unstun();
                }
            }
        }

        public void SetMax(float value)
        {
            // _current is not clamped here; the next Update clamps it into the new range.
            max = value;
            MaxChanged?.Invoke(this);
        }

        public bool CanSpend(float cost)
        {
            // With canOverSpend a regular pool accepts any cost, e.g. 30 with 10 left; Deplete
            // then clamps to 0, which can stun.
            return state switch
            {
                State.Regular => Current >= cost || canOverSpend,
                State.Stunned => false,
                State.Ifinite => true,
                _ => throw new System.IndexOutOfRangeException(),
            };
        }

        public bool TrySpend(float cost)
        {
            if (!CanSpend(cost)) return false;
            // OnSpendEvent fires only on this path, not when Deplete is called directly.
            Deplete(cost);
            OnSpendEvent.Invoke();
            return true;
        }

        public void Deplete(float amount)
        {
            if (IsOnInfiniteMode) return;
            _current = Mathf.Clamp(Current - amount, 0f, max);
            // Only an exact zero stuns; the clamp makes any overspend land there.
            if (Current == 0f && stunWhenEmpty) Stun();
            lastSpend = Stopwatch.CreateAndStart();
        }

        private void Awake()
        {
            _current = max;
        }

        void Update()
        {
            switch (state)
            {
                case State.Regular:
                    UpdateRegular();
                    break;

                case State.Stunned:
                    UpdateStunned();
                    break;

                case State.Ifinite:
                    UpdateInfinte();
                    break;

                default:
                    throw new System.IndexOutOfRangeException();
            }

            // Runs after every state so regen never exceeds max; in infinite mode Current is max,
            // so this also refills _current.
            _current = Mathf.Clamp(Current, 0f, max);
        }

        private void UpdateInfinte()
        {
        }

        private void UpdateStunned()
        {
            switch (stunMode)
            {
                case StunMode.FixedTime:
                    if (stunTimer.ElapsedSeconds > stunTime)
                    {
                        Unstun();
                        // Without fillOnUnstun, the regen earned since the stun ended is added:
                        // stunTime 1, fillPerSecond 20 and 1.02 s elapsed give 0.4.
                        if (fillOnUnstun) _current = max;
                        else _current += (stunTimer.ElapsedSeconds - stunTime) * fillPerSecond;
                    }
                    break;

                case StunMode.StunUntilFull:
                    _current += stunnedFillPerSecond * Time.deltaTime;
                    if (_current >= max) Unstun();
                    break;
            }
        }

        private void UpdateRegular()
        {
            // Regen waits fillCooldownAfterSpend after the last drain: with 0.5 and 20 per second,
            // a pool spent at t = 0 refills at 20 a second from t = 0.5.
            if (lastSpend.ElapsedSeconds > fillCooldownAfterSpend)
                _current += Time.deltaTime * fillPerSecond;
        }

        private void Stun()
        {
            if (state != State.Stunned)
            {
                state = State.Stunned;
                StunChanged?.Invoke(true);
                OnStunnedEvent?.Invoke();
            }
            // Restarted even when already stunned, so another drain to zero during a fixed-time
            // stun extends it.
            stunTimer = Stopwatch.CreateAndStart();
        }

        private void Unstun()
        {
            state = State.Regular;
            StunChanged?.Invoke(false);
            OnUnstunnedEvent?.Invoke();
        }

        private int _infinityCounter;

        public void InfinityConditionUp()
        {
            _infinityCounter++;
            _current = max;
            // Only the first source switches state, overriding a stun; the last Down returns to
            // Regular, not to the earlier stun.
            if (_infinityCounter == 1) state = State.Ifinite;
        }

        public void InfinityConditionDown()
        {
            _infinityCounter--;
            if (_infinityCounter == 0) state = State.Regular;
        }
    }
}
