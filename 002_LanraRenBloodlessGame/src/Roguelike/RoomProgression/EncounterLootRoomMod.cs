/*
 * Room modifier that, during setup, rolls an item from its drop asset and stores it as the reward
 * item on the combat scene's encounter object.
 */
using LanraRen.BloodlessGame.Encounters;
using LanraRen.BloodlessGame.UI;

namespace LanraRen.BloodlessGame.Roguelike.RoomProgression
{
    [System.Serializable]
    public class EncounterLootRoomMod : IRoomModifier
    {
        public ItemDropAsset itemDrop;
        public void SetupRoom(IngameScene context)
        {
            context.GetSceneRefs<RoguelikeCombatSceneRefs>().Encounter.gameObject.GetComponent<EncounterReward>().item = itemDrop.DropItem();
        }
    }
}
