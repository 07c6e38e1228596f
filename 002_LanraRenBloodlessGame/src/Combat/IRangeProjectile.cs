/*
 * Projectile whose range its owner can both read and overwrite.
 */
namespace LanraRen.BloodlessGame.Combat
{
    public interface IRangeProjectile
    {
        float Range { get; set; }
    }
}
