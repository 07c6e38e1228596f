/*
 * Shows a panel for one shop currency whenever its wallet gains balance. The gain appears first,
 * then the balance counts up to the new total, and the panel fades out after a pause. Start looks
 * up the wallet, subscribes to GainedBalance and begins a small state machine. Unity's Update and
 * each gain are forwarded to the current state. SetForceShow switches to a permanently visible
 * state that tracks BalanceChanged, or back to hidden.
 */
using DG.Tweening;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.Common;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.StateMachines;
using LanraRen.Common.Timers;
using LanraRen.Common.UI;
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame.Shops
{
    public class WalletNotificationDisplay : MonoBehaviour
    {
        public float collectTime = 0.5f;
        public float hideGainTime = 1f;
        public float hideBalanceTime = 1.5f;
        public float fadeDuration = 0.25f;
        public CanvasGroup cg;

        public float textSpeed = 100f;

        public float maxTimeValueRef = 100f;
        public float maxTime = 0.5f;
        public AnimationCurve animationTime = AnimationCurve.Linear(0.5f, 0.5f, 1f, 1f);

        public GenericLabel balanceLabel;
        public GenericLabel gainLabel;
        public ShopCurrency currency;

        private StateMachine stateMachine = new StateMachine();
        private Wallet wallet;

        #region State Machine

        private class StateMachine : StateMachine<WalletNotificationDisplay, State>
        {
            public override State DefaultState => new HiddenState();
        }

        private abstract class State : State<WalletNotificationDisplay, State>
        {
            /// <summary>
            /// Default reaction to a gain in the hidden and showing-balance states: start a new
            /// collect sequence holding that amount. The collect and always-shown states override
            /// this.
            /// </summary>
            public virtual void OnBalanceGained(int value) => ExitTo(new CollectState(value));

            public virtual void Update()
            {
            }

            public virtual void OnOwnerDestroyed()
            {
            }

            public virtual void SetForceShow(bool show)
            {
                if (show)
                    ExitTo(new AlwaysShownState());
                else
                    ExitTo(new HiddenState());
            }
        }

        private class HiddenState : State
        {
            private bool animate;
            private Tween hideTween;

            /// <summary>
            /// animate is true only when a sequence ends naturally. The default state and a forced
            /// hide set alpha to 0 at once.
            /// </summary>
            public HiddenState(bool animate = false) => this.animate = animate;

            protected override void Begin()
            {
                Context.balanceLabel.text.text = Context.wallet.Balance.ToString();
                if (!animate)
                {
                    Context.cg.alpha = 0f;
                    return;
                }

                hideTween = Context.cg.DOFade(0f, Context.fadeDuration);
            }

            protected override void End()
            {
                // Killing an unfinished fade stops it from dimming the panel after a later state
                // has begun fading it in.
                if (hideTween != null && !hideTween.IsComplete())
                    hideTween.Kill();
            }
        }

        private class ShowingBalanceState : State
        {
            public override void Update()
            {
                if (TimeInState > Context.hideBalanceTime)
                    ExitTo(new HiddenState(animate: true));
            }
        }

        private class AlwaysShownState : State
        {
            protected override void Begin()
            {
                // The tween is speed-based, so the second argument is alpha per second. With
                // fadeDuration 0.25 the speed is 4, and a fade from 0 takes 0.25 s.
                Context.cg.DOFade(1f, 1f / Context.fadeDuration).SetSpeedBased(true);
                Context.gainLabel.canvasGroup.alpha = 1f;
                Context.wallet.BalanceChanged += Refresh;
            }

            protected override void End()
            {
                Context.wallet.BalanceChanged -= Refresh;
            }

            public override void OnOwnerDestroyed() => Context.wallet.BalanceChanged -= Refresh;

            private void Refresh()
            {
                Context.balanceLabel.text.text = Context.wallet.Balance.ToString();
            }

            /// <summary>
            /// While force-shown, gains start no collect sequence. The balance is kept current
            /// through BalanceChanged instead.
            /// </summary>
            public override void OnBalanceGained(int value)
            {
            }
        }

        private class CollectState : State
        {
            private int gain;
            private bool hidGains;
            private Tween hideTween;
            private Stopwatch stopwatch;
            private Tween balanceTween;

            public CollectState(int gain) => this.gain = gain;

            protected override void Begin()
            {
                Context.cg.DOFade(1f, 1f / Context.fadeDuration).SetSpeedBased(true);
                Context.gainLabel.canvasGroup.alpha = 1f;
                stopwatch = Stopwatch.CreateAndStart();
                RefreshGainLabel();
            }

            /// <summary>
            /// One stopwatch drives three checks. After hideGainTime the gain label fades, and
            /// after collectTime the balance starts counting. Once the gain is hidden and both
            /// tweens have finished, the state moves on to showing the balance.
            /// </summary>
            public override void Update()
            {
                if (!hidGains && stopwatch.ElapsedSeconds > Context.hideGainTime)
                {
                    hidGains = true;
                    hideTween = Context.gainLabel.canvasGroup.DOFade(0f, Context.fadeDuration);
                }

                if (balanceTween == null && stopwatch.ElapsedSeconds > Context.collectTime)
                    StartBalanceTween();

                if (hidGains && balanceTween != null && !balanceTween.IsActive() &&
                    (hideTween == null || !hideTween.IsActive()))
                    ExitTo(new ShowingBalanceState());
            }

            public override void OnBalanceGained(int value)
            {
                gain += value;
                // A further gain while collecting adds to the shown total and restarts the
                // stopwatch, so both delays count again from this gain.
                stopwatch.Restart();
                RefreshGainLabel();

                // If the count-up has already started, it is restarted toward the new balance,
                // with a duration based on the larger total.
                if (balanceTween != null)
                {
                    balanceTween.Kill();
                    StartBalanceTween();
                }
            }

            private void StartBalanceTween()
            {
                // Duration scales with the gain through the curve. A gain of 50 with
                // maxTimeValueRef 100 gives t = 0.5, the default curve returns 0.5, and times
                // maxTime 0.5 that is 0.25 s. Any gain of 100 or more gives 0.5 s.
                float t = Mathf.InverseLerp(0, Context.maxTimeValueRef, gain);
                float duration = Context.animationTime.Evaluate(t) * Context.maxTime;
                balanceTween =
                    Context.balanceLabel.text.DONumberText(Context.wallet.Balance, duration);
            }

            private void RefreshGainLabel()
            {
                // Reshowing the gain cancels a running gain fade-out and clears the flag so the
                // gain can fade again later.
                if (hidGains)
                {
                    hidGains = false;
                    hideTween.Kill();
                }

                Context.gainLabel.canvasGroup.alpha = 1f;
                Context.gainLabel.text.text = gain.ToString();
            }
        }
        #endregion

        private void Awake() => balanceLabel.icon.sprite = currency.icon;

        private void Start()
        {
            wallet = BloodlessEconomy.Instance.walletTable[currency];
            wallet.GainedBalance += OnBalanceGained;

            stateMachine.Begin(this);
        }

        private void OnDestroy()
        {
            // wallet is set only in Start, so a display destroyed before Start has nothing to
            // unsubscribe.
            if (wallet != null)
            {
                wallet.GainedBalance -= OnBalanceGained;
                stateMachine.CurrentState?.OnOwnerDestroyed();
            }
        }

        private void Update() => stateMachine.CurrentState.Update();

        private void OnBalanceGained(int value) => stateMachine.CurrentState.OnBalanceGained(value);
        public void SetForceShow(bool value) => stateMachine?.CurrentState?.SetForceShow(value);
    }
}
