/*
 * Flags describing one counter hit: critical, from a stun, or defeating.
 */
namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class EnemyCounterHitEventContext
    {
        public bool isCritical;
        public bool isFromStun;
        public bool isDefeat;
    }
}
