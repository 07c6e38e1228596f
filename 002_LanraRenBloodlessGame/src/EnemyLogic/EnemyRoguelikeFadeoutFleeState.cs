using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    /// <summary>
    /// Flee used in roguelike runs: the enemy runs off as in a normal flee, but its sprite fades
    /// out at once over rogueFade seconds instead of flashing, and it is cleaned up when faded.
    /// </summary>
    public class EnemyRoguelikeFadeoutFleeState : EnemyFleeState
    {
        public EnemyRoguelikeFadeoutFleeState(Vector3 direction, bool wasCritical) : base(direction, wasCritical)
        {
        }

        protected override float FlashDelay => 0f;

        public override void Update()
        {
            base.Update();

            if (IsActive && TimeInState >= parameters.rogueFade)
            {
                ExitTo(new EnemyCleanupState(false));
            }
        }

        protected override void UpdateFlash()
        {
            float remaining = parameters.rogueFade > 0 ? 1f - TimeInState / parameters.rogueFade : 0f;
            Context.Body.spriteRenderer.color = spriteColor.WithAlpha(spriteColor.a * Mathf.Clamp01(remaining));
        }
    }
}
