/*
 * Moves a defeated enemy away at a constant velocity, flashes its sprite and then hands it to
 * cleanup, with FleeParameters holding the tunables read from the body. Begin sets the flee
 * animation and facing and disables the agent and seeker, leaving motion to the velocity set each
 * frame. It also starts a timer, stores the sprite colour and moves the sprite to the Default
 * layer. Update drives movement, starts flashing after FlashDelay and exits to cleanup after five
 * seconds. The virtual members let subclasses change the setup, movement or flash.
 */
using JammerTools.Common;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [System.Serializable]
    public class FleeParameters
    {
        public float particleDelay;
        public bool fleeEnabled = true;
        public bool invertReactDirection = true;
        public float critSpeed = 4;
        public float normalSpeed = 6;
        public float flashDelay = 0.2f;
        public float rogueFade = 1.0f;
        public float flashPeriod = 0.15f;
        public float flashDecay = 0.3f;
        public float alphaUp = 0.9f;
        public float alphaDown = 0.4f;
        public float fleeDelay = 0.25f;

        public string animationPerfect = "disarm-flee-perfect";
        public string animationRegular = "disarm-flee";
    }

    public class EnemyFleeState : EnemyState
    {
        protected Vector3 direction;
        private bool wasCritical;

        private float cleanupTime = 5;

        private Timer timer;
        protected Color spriteColor;

        /// <summary>
        /// Critical defeats use critSpeed, 4 by default, and other defeats use normalSpeed, 6 by
        /// default.
        /// </summary>
        private float fleeSpeed => wasCritical ? parameters.critSpeed : parameters.normalSpeed;

        protected FleeParameters parameters => Body.fleeParameters;

        public override bool IsCombatState => false;
        public string fleeAnimation => wasCritical ? parameters.animationPerfect : parameters.animationRegular;
        protected virtual float FlashDelay => parameters.flashDelay;

        public EnemyFleeState(Vector3 direction, bool wasCritical)
        {
            this.direction = direction;
            this.wasCritical = wasCritical;
        }

        protected override void Begin()
        {
            InitializeAnimationAndDirection();
            Context.Body.agent.enabled = false;
            Context.Body.seeker.enabled = false;

            timer = Timer.CreateAndStart();
            spriteColor = Context.Body.spriteRenderer.color;

            Context.Body.spriteRenderer.gameObject.layer = LayerMask.NameToLayer("Default");
        }

        protected virtual void InitializeAnimationAndDirection()
        {
            // With no flee animation the enemy keeps its current facing instead of turning to the
            // flee direction.
            if (!string.IsNullOrEmpty(fleeAnimation))
            {
                Context.LockCustomDirection(direction);
                Context.Body.animationPlayer.PlayLooped(fleeAnimation);
            }
            else
            {
                Context.LockToCurrentDirection();
            }
        }

        public override void Update()
        {
            UpdateMovement();

            if (timer.ElapsedSeconds > FlashDelay)
            {
                UpdateFlash();
            }

            if (timer.ElapsedSeconds > cleanupTime)
            {
                ExitTo(new EnemyCleanupState(false));
            }
        }

        protected virtual void UpdateMovement()
        {
            // Velocity is set every frame, so the length of direction scales the speed.
            Context.Body.rb.velocity = direction * fleeSpeed;
        }

        public override void OnPlayerHasControlChanged(bool hasControl)
        {
        }

        protected virtual void UpdateFlash()
        {
            // Example with flashPeriod 0.15 s: at 0.5 s flashNumber is 3, which is odd, so
            // alphaDown 0.4 is used. flashNumber / 2 is integer division, giving 1, so decay is
            // 0.3 and alpha is 0.1. Alpha keeps dropping with each pair of flashes.
            int flashNumber = Mathf.FloorToInt(timer.ElapsedSeconds / parameters.flashPeriod);
            bool wasFlashUp = flashNumber % 2 == 0;

            float baseDecay = parameters.flashDecay * Mathf.Round(flashNumber / 2);

            Color targetColor = spriteColor.WithAlpha((wasFlashUp ? parameters.alphaUp : parameters.alphaDown) - baseDecay);

            Context.Body.spriteRenderer.color = targetColor;
        }
    }
}
