/*
 * Trigger that, when fired, unlocks one player action set plus any extra ones through the current
 * player upgrades.
 */
using LanraRen.BloodlessGame.PlayerLogic;
using JammerTools.Common;

namespace LanraRen.BloodlessGame.Status
{
    public class KiComboUnlockTrigger : MonoTrigger
    {
        public PlayerActionSetGraph toUnlock;
        public PlayerActionSetGraph[] extraUnlocks;

        protected override void OnTriggered()
        {
            // Each unlock raises the unlock events once, with toUnlock first.
            PlayerUpgrades.Instance.ActionsUnlockStatus.UnlockAction(toUnlock);

            foreach (var extra in extraUnlocks)
            {
                PlayerUpgrades.Instance.ActionsUnlockStatus.UnlockAction(extra);
            }
        }
    }
}
