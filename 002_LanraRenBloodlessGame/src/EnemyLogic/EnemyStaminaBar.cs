/*
 * Enemy HUD that drives a stamina bar with a lagging depletion bar, discrete health indicators and
 * hit, stun, counter and defeat events. Start binds to the parent Enemy's impl and its endurance
 * stamina, then subscribes to hit, counter, stance, stun and "stun-recover" notifications. Update
 * copies the stamina fill into a tracked value. Its change handler moves the regular bar and
 * restarts or stops the depletion timer, and UpdateDeplete lowers the depletion bar toward the
 * regular one. Once defeated, the fill, hit, counter and stun handlers stop working.
 */
using UnityEngine;
using LanraRen.BloodlessGame.Combat;
using UnityEngine.UI;
using UnityEngine.Serialization;
using UnityEngine.Events;
using LanraRen.Basics.Utils;
using LanraRen.Common.UI;
using JammerTools.Common;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class EnemyStaminaBar : MonoBehaviour
    {
        public Image regularBar;
        public Image depletionBar;
        public float depleteDelay = 0.2f;
        /// <summary>
        /// A drop from 0.8 to 0.3 at speed 1.0 takes the depletion bar 0.5 s to catch up once
        /// depleteDelay has passed.
        /// </summary>
        public float depleteSpeed = 1.0f; // ratio per second

        public DiscreteBar[] healthIndicators;
        public Animator animator;

        private EnemyImpl owner;
        private EnemyStaminaParticleScaler[] particleScalers;

        private Stamina stamina;
        private TrackedVariable<float> fillValue;

        private Timer depletionTimer; // Keeps track of how long the fill has been decreasing for (continuous depletion).

        public RectTransform[] scalingBars;
        // make sure all bars of this stance follow this size
        // (without messing with the inverted anchors/pivots of each bar)

        [FormerlySerializedAs("UnstunEvent")]
        public UnityEvent StunRecoverEvent;
        public UnityEvent CounterRegularEvent;
        public UnityEvent CounterFromStunEvent;
        public UnityEvent HitRegularEvent;
        public UnityEvent HitStrongEvent;
        public UnityEvent HitCriticalEvent;
        [FormerlySerializedAs("StunEvent")]
        public UnityEvent StunHitRegularEvent;
        public UnityEvent StunHitCriticalEvent;
        public UnityEvent DefeatedEvent;

        private void Start()
        {
            owner = GetComponentInParent<Enemy>().Impl;
            particleScalers = GetComponentsInChildren<EnemyStaminaParticleScaler>();
            stamina = owner.Body.enduranceStamina;

            owner.TookEnduranceHit += OnEnduranceHit;
            owner.TookCounterHit += OnCounterHit;
            owner.StanceEntered += OnEnemyStanceChanged;
            stamina.StunChanged += OnStunChanged;
            owner.Body.IdTriggerContext.Register("stun-recover", OnStunRecover);

            InitializeHealthIndicators();
            depletionTimer = Timer.CreateWithInfiniteElapsed();
            fillValue = new TrackedVariable<float>(1.0f, FillChanged);

            // Both bars start full, matching fillValue's starting value of 1.
            ResetFill();

            RefreshHealthCount();

            // The StanceEntered subscription only catches later changes, so a stance the enemy
            // already has is applied here.
            if (owner.CurrentStance != null)
            {
                OnEnemyStanceChanged(owner.CurrentStance);
            }
        }

        private void OnEnemyStanceChanged(EnemyStanceInstance stance)
        {
            // Refreshes health only for the first stance, when there is no previous one; after
            // that, OnCounterHit keeps the count current.
            if (owner.LastStance == null)
            {
                RefreshHealthCount();
            }

            EnemyBarPreset barPreset = stance.asset.staminaBarPreset;
            float particleAlpha = barPreset.GetEnduranceAlpha(stance.asset.enduranceStamina);
            // Bar width comes from the preset's curve at the stance's endurance stamina, rounded;
            // a curve value of 137.6 gives 138.
            int barLength = Mathf.RoundToInt(barPreset.barSizeCurve.Evaluate(stance.asset.enduranceStamina));
            foreach (var rectTransform in scalingBars)
            {
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, barLength);
            }

            foreach (var particleScaler in particleScalers)
            {
                particleScaler.Setup(particleAlpha);
            }
        }

        private void ResetFill()
        {
            regularBar.fillAmount = 1.0f;
            depletionBar.fillAmount = 1.0f;
        }

        private void InitializeHealthIndicators()
        {
            foreach (var discreteBar in healthIndicators)
            {
                discreteBar.Build(owner.StancesCurrentHealth, owner.StancesMaxHealth);
            }
        }

        private void OnCounterHit(EnemyCounterHitEventContext context)
        {
            if (defeated)
                return;

            if (context.isFromStun)
            {
                CounterFromStunEvent.Invoke();
            }
            else
            {
                CounterRegularEvent.Invoke();
            }

            // A defeating counter sets the defeated flag; the health count below is still
            // refreshed for this final hit.
            if (context.isDefeat)
            {
                OnDefeat();
            }

            RefreshHealthCount();
        }

        private void RefreshHealthCount()
        {
            int health = owner.StancesCurrentHealth;
            foreach (DiscreteBar discreteBar in healthIndicators)
            {
                discreteBar.SetValue(health);
            }
        }

        private void OnEnduranceHit(EnemyEnduranceHitEventContext context)
        {
            if (defeated)
                return;

            if (context.isStunHit)
            {
                if (context.isCritical)
                {
                    StunHitCriticalEvent.Invoke();
                }
                else
                {
                    StunHitRegularEvent.Invoke();
                }
                // Marks the stun as shown, so the check OnStunChanged runs one frame later does
                // not raise StunHitRegularEvent a second time.
                stunHandled = true;
            }
            else
            {
                if (!stamina.IsStunned)
                {
                    // Don't play hit animation if stunned (animator should already be playing "distortion-hit").
                    if (context.isCritical)
                    {
                        HitCriticalEvent.Invoke();
                    }
                    else if (context.isStrongHit)
                    {
                        HitStrongEvent.Invoke();
                    }
                    else
                    {
                        HitRegularEvent.Invoke();
                    }
                }
            }
        }

        private void OnDefeat()
        {
            DefeatedEvent.Invoke();
            animator.SetBool("defeated", true);
            defeated = true;
        }

        private void OnStunRecover()
        {
            StunRecoverEvent.Invoke();
        }

        private void FillChanged(float previousValue, float newValue)
        {
            float change = newValue - previousValue;
            regularBar.fillAmount = newValue;
            if (change < 0f)
            {
                // While the bar drains, the depletion bar keeps its higher value: at 0.8 with fill
                // dropping to 0.5, regular shows 0.5 and depletion stays at 0.8.
                depletionBar.fillAmount = Mathf.Max(depletionBar.fillAmount, newValue);

                depletionTimer.Restart();
            }
            else
            {
                depletionTimer.ClearAndStop();
                // On a rise, the depletion bar jumps to the new value and the timer stops, so the
                // two bars match.
                depletionBar.fillAmount = newValue;
            }
        }

        private bool stunHandled = false;
        private bool defeated = false;

        private void OnStunChanged(bool stunnned)
        {
            if (defeated) // Ignore if defeated.
                return;

            if (stunnned)
            {
                // Waits one frame so an endurance stun hit in the same frame can set stunHandled
                // first; only stuns with no such hit raise the regular stun event here.
                Wait.OneFrameThenDo(()=>
                {
                    if(!stunHandled)
                        StunHitRegularEvent.Invoke();
                });
            }
            else
            {
                // Clears the flag when the stun ends, so the next stun is checked afresh.
                stunHandled = false;
            }
        }

        private void Update()
        {
            if (!defeated) // Ignore logic if already defeated.
            {
                fillValue.Value = stamina.Fill;

                if (depletionTimer.Active)
                    UpdateDeplete();
            }
        }

        private void UpdateDeplete()
        {
            float regularFill = stamina.Fill;
            float depletionFill = depletionBar.fillAmount;

            // Example with depleteDelay 0.2, depleteSpeed 1 and 0.02 s frames: after 0.2 s the bar
            // drops 0.02 per frame until it reaches the regular fill, where it is clamped and the
            // timer stops.
            if (depletionTimer.ElapsedSeconds > depleteDelay)
            {
                depletionFill -= Time.deltaTime * depleteSpeed; // Decrease the fill

                if (depletionFill < regularFill) // Decrease until it's the same fill as the regular bar.
                {
                    depletionFill = regularFill;
                    depletionTimer.ClearAndStop();
                }
            }

            depletionBar.fillAmount = depletionFill;
        }
    }
}
