/*
 * On a successful counter, spawns the projectile at this object and fires it along the context's
 * direction, crediting the countering player.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.Combat
{
    public class ThrowProjectileCounterAction: MonoBehaviour, ICounterAction
    {
        public ProjectileBase projectile;
        
        public void OnCounter(CounterContext counter)
        {
            if (counter.succeeded)
            {
                ProjectileBase newProj = Instantiate(projectile);
                newProj.transform.position = transform.position;
                var direction = counter.direction;
                // If the counterer is not a PlayerCharacter, the cast gives null and the
                // projectile's hitbox gets no player.
                var player = counter.countererUnit as PlayerCharacter;
                newProj.GetComponent<KiAttackHitbox>().SetPlayer(player);
                newProj.Shoot(transform.position + direction, direction);
            }
        }
    }
}
