/*
 * Projectile whose speed its owner can both read and overwrite.
 */
namespace LanraRen.BloodlessGame.Combat
{
    public interface ISpeedProjectile
    {
        float Speed { get; set; }
    }
}
