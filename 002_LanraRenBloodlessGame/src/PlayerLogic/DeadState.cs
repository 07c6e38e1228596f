/*
 * Final no-control state entered when the player dies. Begin announces the death, records a loss
 * in the upgrade singleton, freezes the body, starts the death animation and tells any active
 * encounter. Leaving the state or dying again throws; only the end of the death animation is
 * passed on, as an event.
 */
using System;
using LanraRen.BloodlessGame.Combat;
using UnityEngine;
using LanraRen.BloodlessGame.Status;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public class DeadState : NoControlStateBase
    {
        protected override bool IsFinal => true;


        protected override void Begin()
        {
            Context.FireDeathEvent();
            PlayerUpgrades.Instance.RegisterLoss();
            Context.OnHasControlChanged(false);
            Body.animator.SetBool("dead", true);
            Body.rb.velocity = Vector2.zero;
            // Velocity is zeroed before the body is made static, so it stops exactly where it
            // fell.
            Body.rb.bodyType = RigidbodyType2D.Static;
            Body.triggers.DeathAnimationStart.Invoke();
            if(Context.ActiveEncounter != null)
                Context.ActiveEncounter.OnPlayerDead(Context);
        }

        protected override void End()
        {            
            throw new InvalidOperationException();
        }

        public override void OnDead()
        {
            throw new InvalidOperationException();
        }

        public override void OnDeathAnimationOver()
        {
            Context.FireDeathAnimationOverEvent();
        }
    }
}
