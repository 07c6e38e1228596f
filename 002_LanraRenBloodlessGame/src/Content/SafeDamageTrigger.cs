/*
 * When triggered, deals one damage to the PlayerCharacter found at Awake, but only while its
 * current health equals its maximum.
 */
using JammerTools.Common;

namespace LanraRen.BloodlessGame.Content {
public class SafeDamageTrigger : MonoTrigger {
    private PlayerCharacter player;

    protected override void OnAwake() {
        player = FindObjectOfType<PlayerCharacter>();
    }

    protected override void OnTriggered() {
        if (player.Health.Current == player.Health.Max) {
            player.Health.TakeDamage(1);
        }
    }
}
}
