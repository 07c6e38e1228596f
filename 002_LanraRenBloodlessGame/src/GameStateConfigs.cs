/*
 * An asset holding game-state setup: scene names for the default, debug and roguelike starts, plus
 * setup data for economy, inventory, wardrobes, map progress, trinkets, upgrades, roguelike runs,
 * quests, arena and easy-mode effects.
 */
using LanraRen.Blackboards;
using LanraRen.BloodlessGame.Shops;
using LanraRen.Common.ItemSystem;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.BloodlessGame.Arena;
using LanraRen.Common.Quests;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
    [CreateAssetMenu(menuName = "Bloodless/Settings/Game State")]
    public class GameStateConfigs : ScriptableObject
    {
        // REFERENCES
        public string defaultStartingScene;
        public string debugStartingScene;
        public string roguelikeStartingScene;
        public EconomyConfigs economy;
        public InventorySet.Setup inventory;
        public TeaWardrobe.Setup tea;
        public SpecialsWardrobe.Setup specials;
        public BloodlessMapProgress.Setup mapProgress;
        public TrinketsSetup trinkets;
        public UpgradesSetup upgrades;
        public RoguelikeRunnerSettings roguelike;
        public FlagVariable isRoguelikeVar;
        public BloodlessPersistenceOperationsRunner.References persistenceAssetRefs;
        public QuestAsset[] preStartedQuests;
        public QuestAsset[] postGameCompletedQuests;
        public ArenaProgress.Setup arena;
        public EffectAsset[] easyModeEffects;

        /// <summary>
        /// The nested setup classes are Serializable, so Unity shows and saves them inline inside
        /// the asset.
        /// </summary>
        [System.Serializable]
        public class TrinketsSetup
        {
            public string path = "Trinkets/";
            public int startingSlots = 5;
            public FlagVariable hasTrinketFlag;
            public FlagVariable hasAllTrinketsFlag;
        }

        [System.Serializable]
        public class UpgradesSetup
        {
            public InventoryItemBase healthUp;
            public InventoryItemBase manaUp;
            public InventoryItemBase staminaUp;
            /// <summary>
            /// This toggle is stored next to loseStreakRequirement (default 3); nothing in this
            /// asset reads either value.
            /// </summary>
            public bool loseStreakEnabled;
            public int loseStreakRequirement = 3;
        }
    }
}
