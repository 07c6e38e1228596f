/*
 * Singleton that owns the per-save game state objects and wires them together. OnAwake reads the
 * mode and difficulty from the active save slot, builds every state object in InitializeStates and
 * loads options. Start runs after that: it starts upgrades and key tracking, triggers the
 * configured quests and starts the played-time clock. Save and load requests go to the persistence
 * runner, which reads these same state objects back through this singleton.
 */
using System;

using LanraRen.Basics;
using LanraRen.BloodlessGame.Arena;
using LanraRen.BloodlessGame.Options;
using LanraRen.BloodlessGame.Persistence;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.BloodlessGame.Shops;
using LanraRen.BloodlessGame.Status;
using LanraRen.Blackboards;
using LanraRen.Common.Debugging;
using LanraRen.Common.Dialogue;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.Quests;
using LanraRen.GameStructure;

using UnityEngine;

namespace LanraRen.BloodlessGame
{
	public class BloodlessGameStateManager : ConfigurableSingleton<BloodlessGameStateManager, GameStateConfigs>
	{
		private BloodlessDialogueKeysUpdater keysUpdater;
		private BloodlessPersistenceOperationsRunner PersistenceRunner;
		
		protected override Mode InstanceMode => Mode.Singleton;
		
		public BloodlessEconomy Economy { get; private set; }
		public InventorySet InventorySet { get; private set; }
		public PlayerUpgrades Upgrades { get; private set; }
		public TeaWardrobe TeaWardrobe { get; private set; }
		public SpecialsWardrobe SpecialsWardrobe { get; private set; }
		public TrinketWardrobe TrinketWardrobe { get; private set; }
		public QuestRunner QuestRunner { get; private set; }
		public EffectRunner EffectRunner { get; private set; }
		public ArenaProgress ArenaProgress { get; private set; }

		public BloodlessMapProgress MapProgress { get; private set; }
		
		public RoguelikeRunner Roguelike { get; private set; }

		public string DefaultStartingScene => config.defaultStartingScene;
		public string RoguelikeStartingScene => config.roguelikeStartingScene;
		public string DebugStartingScene => config.debugStartingScene;
		
		public BloodlessGameMode ActiveGameMode { get; private set; }
		public bool IsRoguelike => ActiveGameMode == BloodlessGameMode.Roguelike;
		public BloodlessDifficultySetting ActiveDifficulty { get; private set; }

		protected override void OnAwake()
		{
			var slotInfo = MonoSingleton<PersistenceManager>.Instance.GetActiveSaveSlotInfo();
			ActiveGameMode = slotInfo.gameMode;
			ActiveDifficulty = slotInfo.difficultySetting;

			Debug.Log($"Initializing Game State. ActiveDifficulty is {ActiveDifficulty}");
			
			InitializeStates(IsRoguelike, slotInfo.difficultySetting);
			MonoSingleton<OptionsManager>.Instance.LoadOptions();
		}

		private void Start()
		{
			Upgrades.OnStart();
			keysUpdater.BeginTracking();
			
			// Pre-started quests are triggered on every Start, both for a loaded save and for a
			// fresh one.
			foreach (var quest in config.preStartedQuests)
				QuestRunner.OnQuestTriggered(quest);
			
			// Once the slot's ending status is Complete or Notified, each post-game quest is
			// triggered and then skipped to completion. Reading HasSeenEnding also fills the
			// runner's singleton fields, which OnGameplaySessionStarted reads just below.
			if (PersistenceRunner.HasSeenEnding)
			{
				foreach (var quest in config.postGameCompletedQuests)
				{
					QuestRunner.OnQuestTriggered(quest);
					QuestRunner.SkipQuestToComplete(quest);
				}
			}
			
			PersistenceRunner.OnGameplaySessionStarted();
		}
		
		/// <summary>
		/// Construction order matters. InventorySet must exist before the wardrobes, economy and
		/// upgrades that receive its inventories, and EffectRunner before the trinket wardrobe and
		/// the difficulty effects. RoguelikeRunner is created only in roguelike mode and is null
		/// otherwise, so save and load check IsRoguelike before touching it.
		/// </summary>
		private void InitializeStates(bool isRoguelike, BloodlessDifficultySetting difficultySetting)
		{
			
			config.isRoguelikeVar.ForceValueTo(isRoguelike);
			
			QuestRunner = new QuestRunner();
			
			ArenaProgress = new ArenaProgress(config.arena);
			InventorySet = new InventorySet(config.inventory);
			EffectRunner = new EffectRunner();
			TeaWardrobe = new TeaWardrobe(config.tea, InventorySet.GetInventory(BloodlessInventoryIds.Materials), isRoguelike);
			SpecialsWardrobe = new SpecialsWardrobe(config.specials, InventorySet.GetInventory(BloodlessInventoryIds.Specials));
			PersistenceRunner = new BloodlessPersistenceOperationsRunner(config.persistenceAssetRefs);
			
			if (isRoguelike)
				Roguelike = new RoguelikeRunner(this, config.roguelike);
			
			Economy = new BloodlessEconomy(config.economy, InventorySet);
			MapProgress = new BloodlessMapProgress(config.mapProgress);

			// Every TrinketItem asset under the configured Resources path is loaded and handed to
			// the trinket wardrobe.
			var allTrinkets = Resources.LoadAll<TrinketItem>(config.trinkets.path);
			TrinketWardrobe = new TrinketWardrobe(InventorySet.GetInventory(BloodlessInventoryIds.Trinkets), allTrinkets, EffectRunner, config.trinkets);

			Upgrades = new PlayerUpgrades(InventorySet.GetInventory(BloodlessInventoryIds.Upgrades), config.upgrades);
			keysUpdater = new BloodlessDialogueKeysUpdater(this);

			ApplyDifficultySettings(difficultySetting);
		}

		private void ApplyDifficultySettings(BloodlessDifficultySetting difficultySetting)
		{
			Debug.Log($"Applying Difficulty Settings: {difficultySetting}");
			
			// Normal adds nothing, and Easy activates each configured easy-mode effect. Any other
			// value throws, which aborts OnAwake.
			switch (difficultySetting)
			{
				case BloodlessDifficultySetting.Normal:
					break;
				case BloodlessDifficultySetting.Easy:
					Debug.Log("Activating Easy Mode Effects:");
					foreach (var effect in config.easyModeEffects)
					{
						EffectRunner.Activate(effect);
					}
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(difficultySetting), difficultySetting, null);
			}
		}


		public void PerformPersistenceSave()
		{
			PersistenceRunner.PerformSave();
			Debug.Log("Save Performed");
		}

		public void PerformLoad()
		{
			// On failure a popup that offers a restart is shown. It contains the full exception
			// only when the global debug-enabled flag is true, and a generic message otherwise.
			// The error is also printed and rethrown, so the caller still sees the failure.
			try
			{
				PersistenceRunner.PerformPersistenceLoad();
				Debug.Log("Load Performed");
			}
			catch (Exception error)
			{
				var debugEnabled = MonoSingleton<BloodlessGlobalVarRefs>.Instance.GetVar<BoolVariable>("debug-enabled");
				if (debugEnabled.Value)
				{
					TalsaVikDebugging.ShowErrorPopup(error, null, allowRestart: true);
				}
				else
				{
					TalsaVikDebugging.ShowErrorPopup("Error while trying to load save", null, allowRestart: true);
				}
				Console.WriteLine(error);
				throw;
			}
		}
	}
}
