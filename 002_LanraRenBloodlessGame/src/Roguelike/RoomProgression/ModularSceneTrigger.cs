/*
 * ModularSceneTrigger is an abstract trigger fired with an IngameScene. AddRoomModifierBehaviour
 * adapts a room modifier to it, so firing the trigger runs that modifier's SetupRoom on the given
 * scene.
 */
using LanraRen.Common.Utils;

namespace LanraRen.BloodlessGame.Roguelike.RoomProgression
{
    public class AddRoomModifierBehaviour : ModularSceneTrigger
    {
        private readonly IRoomModifier modifier;

        public AddRoomModifierBehaviour(IRoomModifier modifier)
        {
            this.modifier = modifier;
        }

        public override void Fire(IngameScene context)
        {
            modifier.SetupRoom(context);
        }
    }

    public abstract class ModularSceneTrigger : ITrigger<IngameScene>
    {
        public abstract void Fire(IngameScene context);
    }
}
