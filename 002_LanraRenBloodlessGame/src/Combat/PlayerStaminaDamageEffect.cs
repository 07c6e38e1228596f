/*
 * Hit effect that drains a hit PlayerBody's stamina by amount through Deplete, which can stun but
 * skips the spend checks.
 */
using LanraRen.BloodlessGame.PlayerLogic;
using UnityEngine;

namespace LanraRen.BloodlessGame.Combat
{
    [CreateAssetMenu(menuName = "Bloodless/HitEffects/Stamina Damage")]
    public class PlayerStaminaDamageEffect : HitEffect<PlayerBody>
    {
        public float amount = 50f;

        protected override void OnHit(PlayerBody t)
        {
            t.stamina.Deplete(amount);
        }
    }
}
