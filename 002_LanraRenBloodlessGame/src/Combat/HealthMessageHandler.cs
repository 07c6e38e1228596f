/*
 * Callback that is given only the Health involved, with no change amount.
 */
namespace LanraRen.BloodlessGame.Combat
{
    public delegate void HealthMessageHandler(Health health);
}
