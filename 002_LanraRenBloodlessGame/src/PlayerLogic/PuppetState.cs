/*
 * Lets outside code drive the player. Wind is disabled and the dialogue character's idle animation
 * plays on entry and on exit. Shoves are ignored, and hits only play their effects.
 */
using LanraRen.BloodlessGame.Combat;
using LanraRen.GameStructure;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public class PuppetState : PlayerActionStateBase
    {
        protected override void Begin()
        {
            Context.Body.DisableWind = true;
            Context.Body.animator.Play(IdleAnimation);
        }

        private string IdleAnimation => Context.Body.dialogueCharacter.idleAnimation;

        protected override void End()
        {
            Context.Body.DisableWind = false;
            Context.Body.animator.Play(IdleAnimation);
        }        

        public override void OnShovedBy(IShover shover, KnockbackPreset knockback)
        {
        }

        public override void OnHitBy(CounterableHitbox hitbox, ICounterableUnit unit, bool tookDamage)
        {
            FireHitEffects(hitbox);
        }

    }
}
