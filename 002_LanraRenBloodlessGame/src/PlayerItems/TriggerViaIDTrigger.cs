/*
 * Effect trigger origin that, while applied to a player, registers a callback under its id with
 * the player body's id trigger. When that callback runs, the effect fires with that player.
 * Applying to and removing from the world do nothing.
 */
using LanraRen.BloodlessGame.XNode;

namespace LanraRen.BloodlessGame.PlayerItems
{
    [NodeSubcategory("Trigger Origins")]
    public class TriggerViaIDTrigger : PlayerEffectTriggerOriginNodeBase
    {
        public string id;

        private PlayerCharacter player;

        public override void ApplyToWorld()
        {
            
        }

        public override void RemoveFromWorld()
        {
            
        }

        public override void ApplyToPlayer(PlayerCharacter player)
        {
            this.player = player;
            if(this.player) player.body.idTrigger.Register(id, OnTriggered);
        }

        public override void RemoveFromPlayer(PlayerCharacter player)
        {
            if(this.player) player.body.idTrigger.Remove(id, OnTriggered);
            player = null;
        }

        private void OnTriggered() => Fire(player);
    }
}
