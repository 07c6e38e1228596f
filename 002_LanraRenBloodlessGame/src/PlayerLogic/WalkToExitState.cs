/*
 * Final, invulnerable state that fires a scene portal's event tags and then walks the player
 * steadily in a fixed direction. Control toggles, hits and shoves are all ignored, so nothing in
 * this state's handlers can interrupt the exit once it has begun.
 */
using LanraRen.BloodlessGame.Combat;
using LanraRen.Common.Movement;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public class WalkToExitState : PlayerActionStateBase
    {
        private ScenePortal portal;
        private Vector2 direction;

        public override bool IsInvulnerable => true;

        public WalkToExitState(ScenePortal portal, Vector2 direction)
        {
            this.portal = portal;
            this.direction = direction;
        }

        protected override bool IsFinal => true;

        protected override void Begin()
        {
            foreach (var tag in portal.portalEventTags)
            {
                Body.idTrigger.FireTrigger(tag);
            }
        }

        public override void Update()
        {
            // Each frame, pushes the body along the stored direction using the default mover and
            // the current wind.
            MovementUtils.DoFixedUpdate(Context.Configs.DefaultMover, Body, direction, GetWind());
        }

        public override void OnControlDisabled()
        {
        }

        public override void OnControlEnabled()
        {
        }

        public override void OnHitBy(CounterableHitbox hitbox, ICounterableUnit unit, bool tookDamage)
        {            
        }

        public override void OnShovedBy(IShover shover, KnockbackPreset knockback)
        {
        }
    }
}
