/*
 * Skill shop item kept in the "skills" inventory. Acquiring it unlocks its player action sets,
 * raises its flags and, when an effect is set, activates that effect through the game's effect
 * runner.
 */
using LanraRen.Basics;
using LanraRen.Blackboards;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.BloodlessGame.Status;
using LanraRen.Common.ItemSystem;
using UnityEngine;

namespace LanraRen.BloodlessGame.SkillUnlocks
{
    [CreateAssetMenu(menuName = "Bloodless/Skill Shop/Skill Item")]
    public class SkillUnlockItem : InventoryItemBase
    {
        public PlayerActionSetGraph[] unlockedActions;
        public FlagVariable[] unlockFlags;

        public EffectAsset effect;

        public override string InventoryID => "skills";

        /// <summary>
        /// The amount does not change what happens: each call unlocks and raises everything once.
        /// </summary>
        public override void OnAcquired(int amount)
        {
            foreach (var action in unlockedActions)
            {
                PlayerUpgrades.Instance.ActionsUnlockStatus.UnlockAction(action);
            }

            foreach (var flag in unlockFlags)
            {
                flag.Raise();
            }

            if (effect != null)
            {
                MonoSingleton<BloodlessGameStateManager>.Instance.EffectRunner.Activate(effect);
            }
        }

        /// <summary>
        /// Cleanup only lowers the flags; unlocked actions and any activated effect are left as
        /// they are.
        /// </summary>
        public override void OnCleanup(int amount)
        {
            foreach (var flag in unlockFlags)
            {
                flag.Lower();
            }
        }
    }
}
