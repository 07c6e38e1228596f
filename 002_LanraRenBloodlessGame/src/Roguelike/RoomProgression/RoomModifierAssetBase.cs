/*
 * Base for room modifiers stored as assets, with an inspector-set icon and a required debug name.
 * ChestBuilderRoomModAsset, on setup, gives the room flow its reward action and flags it to spawn
 * a chest. Being an asset, one instance can be shared by many rooms.
 */
using LanraRen.BakuEngine.Utils;
using LanraRen.BloodlessGame.Encounters;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike.RoomProgression
{
    public abstract class RoomModifierAssetBase : ScriptableObject, IRoomModifier
    {
        [SerializeField] private Sprite icon;
        public abstract void SetupRoom(IngameScene scene);
        /// <summary>
        /// This abstract property takes the place of the interface's default name.
        /// </summary>
        public abstract string DebugName { get; }

        public Sprite Icon => icon;
    }

    [CreateAssetMenu(menuName = "Bloodless/Roguelike/Chest Builder")]
    public class ChestBuilderRoomModAsset : RoomModifierAssetBase
    {
        [SerializeReference]
        public ContextCallbackTrigger rewardAction;
        public override void SetupRoom(IngameScene scene)
        {
            var c = scene.GetSceneComponent<RoguelikeRoomFlow>();
            c.ChestReward = rewardAction;
            // Set after the reward, so the chest is flagged only once its reward is in place.
            c.SpawnChest = true;
        }

        public override string DebugName => $"Room Modifier: {rewardAction.GetType().Name}";
    }
}
