/*
 * Two inline room modifiers. ActivateShopReward builds a shop instance from its asset at each
 * setup and hands it to the combat scene's shop. BossPreludeRoomMod marks the room flow as a final
 * boss prelude.
 */
using LanraRen.Common.ItemSystem;
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.Roguelike.RoomProgression
{
    [System.Serializable]
    public class ActivateShopReward : IRoomModifier
    {
        public RoguelikeShopAsset shopAsset;

        public void SetupRoom(IngameScene scene)
        {
            // The shop instance is built anew each time the room is set up.
            scene.GetSceneRefs<RoguelikeCombatSceneRefs>().shop.Setup(BuildPreset());
        }

        ShopInstance BuildPreset()
        {
            return shopAsset.BuildShopInstance();
        }
    }

    [System.Serializable]
    public class BossPreludeRoomMod : IRoomModifier
    {
        public void SetupRoom(IngameScene scene)
        {
            scene.GetSceneComponent<RoguelikeRoomFlow>().IsFinalBossPrelude = true;
        }
    }
}
