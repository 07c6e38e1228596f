/*
 * Receives KiAttackHitbox contacts on an enemy and reports them to the owning Enemy, then tells
 * the hitbox about the hit so it can record it. Pings and triggers take the same path.
 */
using JammerTools.Common;
using LanraRen.BloodlessGame.EnemyLogic;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.Combat
{
    using LanraRen.Common.Interactables;
    using UnityEngine;

    public class EnemyHurtbox : ObjectCheck<KiAttackHitbox>
    {
        public Enemy owner { get; private set; }
        public UnityEvent OnHurtEvent;

        public override void OnAwake()
        {
            owner = GetComponentInParent<Enemy>();
        }

        protected override void OnPingFrom(KiAttackHitbox target)
        {
            OnTriggered(target);
        }

        protected override void OnTriggered(KiAttackHitbox target)
        {
            if (!target.HitDisabled && !target.AlreadyHit(owner))
            {
                // A null context means the enemy declined the hit; the hitbox then neither records
                // the enemy nor raises its events.
                var evntHitContext = owner.OnEnduranceHit(target);
                if (evntHitContext != null)
                {
                    evntHitContext.hurtbox = this;
                    target.OnHit(evntHitContext);
                }
            }
        }
    }
}
