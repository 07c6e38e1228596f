/*
 * Two concrete enemy states plus the tuning for the arrival one. EnemyArriveState moves the enemy
 * in along the line from screen centre, fading in its sprite and light while its body is disabled,
 * then hands over to combat idle. EnemyCleanupState is a final, non-combat state that leaves
 * combat, runs context cleanup and destroys the GameObject unless it is already being destroyed.
 */
using System;
using DG.Tweening;
using JammerTools.Common;
using LanraRen.BloodlessGame.Combat;
using LanraRen.Common.StateMachines;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [Serializable]
    public class ArriveParameters
    {
        public float distance = 3;
        public float duration = 1f;
        public float flashDelay = 0.2f;
        public float flashPeriod = 0.15f;
        public float flashIncrease = 0.3f;
        public float alphaUp = 0.9f;
        public float alphaDown = 0.4f;
    }

    public class EnemyArriveState : EnemyState
    {
        ArriveParameters parameters => Body.arriveParameters;

        Vector3 toCenterDirection;
        Timer timer;
        Color spriteColor;

        protected override void Begin()
        {
            spriteColor = Body.spriteRenderer.color;

            // Viewport coordinates minus (0.5,0.5) give the direction from screen centre: an enemy
            // at viewport (0.9,0.5) gets (1,0,0), and its direction is locked to point back toward
            // the centre.
            toCenterDirection = Camera.main.WorldToViewportPoint(Body.transform.position);
            toCenterDirection.z = 0;
            toCenterDirection -= new Vector3(0.5f, 0.5f, 0);
            toCenterDirection.Normalize();
            Context.LockCustomDirection(-toCenterDirection);

            // From() makes the tween start distance units further out along that direction and end
            // at the current position; completing it enters combat idle.
            Body.transform.DOMove(Body.transform.position + toCenterDirection * parameters.distance, parameters.duration)
                .From()
                .OnComplete(() => ExitTo(new EnemyCombatIdleState()))
                .SetEase(Ease.Linear);
            
            // Also From(): alpha starts at 0 and returns to the current value. End forces alpha 1,
            // which also covers an exit before the fade finishes.
            Body.spriteRenderer.DOFade(0, parameters.duration)
                .From();

            if (Context.Body.bodyLight != null)
            {
                var origin = Context.Body.bodyLight.intensity;
                Context.Body.bodyLight.intensity = 0;
                Context.Body.bodyLight.DoIntensity(origin, parameters.duration);
            }
            
            timer = Timer.CreateAndStart();
            SetMoveAnimation(true, 1);
            SetBodyActive(false);
        }

        /// <summary>
        /// Left empty so move-state changes cannot replace the arrival walk animation.
        /// </summary>
        public override void OnMoveStateChanged()
        {
        }

        /// <summary>
        /// Ignores control changes, so losing control does not pause the enemy mid-arrival.
        /// </summary>
        public override void OnPlayerHasControlChanged(bool hasControl)
        {
        }

        protected override void End()
        {
            Body.spriteRenderer.color = spriteColor.WithAlpha(1);
            Context.DisableDirectionLock();
            SetBodyActive(true);
        }

        void SetBodyActive(bool value)
        {
            Context.SetBodyActive(value);
        }
    }

    public class EnemyCleanupState : EnemyState
    {
        private bool destroyed;

        public EnemyCleanupState(bool destroyed)
        {
            this.destroyed = destroyed;
        }

        protected override bool IsFinal => true;

        public override bool LockDirection => true;

        public override bool IsCombatState => false;

        protected override void Begin()
        {
            Context.SetIsInCombat(false);
            
            Context.OnCleanup();
            
            // destroyed is true when this state comes from OnObjectDestroy, where the GameObject
            // is already going away, so Destroy is called only for other exits.
            if(!destroyed)
                UnityEngine.Object.Destroy(Context.Body.gameObject);
        }

        public override void OnPlayerHasControlChanged(bool hasControl)
        {
        }

        public override void OnMoveStateChanged()
        {
        }
    }
}
