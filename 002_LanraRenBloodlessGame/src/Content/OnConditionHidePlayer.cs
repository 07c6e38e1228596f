/*
 * Takes control away from the player and plays the hide animation while the condition is up, and
 * restores idle and control when it goes down.
 */
using LanraRen.Blackboards;

namespace LanraRen.BloodlessGame.Content {
public class OnConditionHidePlayer : ConditionListenerBase {
    public PlayerCharacter player;
    public string hideAnimation = "disabled";

    protected override void OnIsUp(bool isFirstTime = false) {
        player.AddDisableControlCondition();
        player.body.dialogueAnimator.Play(hideAnimation, true, () => { });
    }

    protected override void OnIsDown(bool isFirstTime = false) {
        // A first-time down call is skipped, so an initial down state does not remove a disable
        // condition that OnIsUp never added.
        if (!isFirstTime) {
            player.body.dialogueCharacter.ResetToIdle();
            player.RemoveDisableControlCondition();
        }
    }
}
}
