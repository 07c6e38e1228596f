/*
 * Result of an endurance hit returned by Enemy.OnEnduranceHit: outcome flags, the hurtbox struck
 * and the attacking hitbox.
 */
using LanraRen.BloodlessGame.Combat;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class EnemyEnduranceHitEventContext
    {
        public bool isCritical;
        public bool isStunHit;
        public bool hasStaggered;
        public bool isStrongHit;
        public EnemyHurtbox hurtbox;
        public KiAttackHitbox hitter;
    }
}
