/*
 * Saves and loads the whole game state for the active save slot. PerformSave writes one section
 * per state object, keyed by type, plus the scene data and the slot summary.
 * PerformPersistenceLoad reads the same sections back by type and hands each one to its owner,
 * together with the asset reference table it needs. Each public entry point first re-resolves the
 * singletons it uses, and OnGameplaySessionStarted records the clock from which
 * GenerateSaveSlotInfo computes total played time.
 */
using System;

using JammerTools;

using LanraRen.Basics;
using LanraRen.BloodlessGame.Persistence;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.BloodlessGame.Quests;
using LanraRen.BloodlessGame.Shops;
using LanraRen.BloodlessGame.Status;
using LanraRen.Blackboards;
using LanraRen.Common.Dialogue;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.Quests;
using LanraRen.GameStructure;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace LanraRen.BloodlessGame
{
	public class BloodlessPersistenceOperationsRunner
	{
		/// <summary>
		/// Asset reference tables passed into the LoadSaveData calls along with each section's
		/// saved data.
		/// </summary>
		[Serializable]
		public class References
		{
			public InventoryItemRefs items;
			public PlayerActionSetRefs actions;
			public TeaItemRefs tea;
			public QuestAssetRefs questAssets;
			public CurrencyRefs currencies;
		}
		
		
		private MonoSceneManager sceneManager;
		private PersistenceManager persistenceManager;
		private BloodlessGameStateManager gameStateManager;
		private References refs;
		private BloodlessGlobalVarRefs globalVars;
		/// <summary>
		/// Global flag that stays raised while PerformSave runs.
		/// </summary>
		private FlagVariable saveVar;
		
		/// <summary>
		/// Time.time at the start of the session and the played time already stored in the slot;
		/// GenerateSaveSlotInfo adds them together.
		/// </summary>
		private float startClockTime;
		private float previousPlayedTime;

		public BloodlessPersistenceOperationsRunner(References refs)
		{
			this.refs = refs;
		}

		/// <summary>
		/// True when the current slot's ending status is Complete or Notified; any other status
		/// gives false.
		/// </summary>
		public bool HasSeenEnding
		{
			get
			{
				FindSingletons();
				var slotInfo = persistenceManager.GetCurrentSaveSlotInfo();
				var status = slotInfo.endingStatus;
				return (status is BloodlessSaveSlotInfo.EndingStatus.Complete) || (status is BloodlessSaveSlotInfo.EndingStatus.Notified);
			}
		}
		
		/// <summary>
		/// The section writes sit between BeginSave and FinishSave. The slot summary is written
		/// after FinishSave but still inside the compound save. The roguelike section is written
		/// only in roguelike mode, the only mode in which Roguelike exists.
		/// </summary>
		public void PerformSave()
		{
			FindSingletons();
			saveVar.Raise();
			persistenceManager.BeginCompoundSave();
			persistenceManager.BeginSave();
			persistenceManager.WriteSaveDataByType(GenerateSceneData());
			persistenceManager.WriteSaveDataByType(MonoSingleton<DialogueManager>.Instance.GetSaveData());
			persistenceManager.WriteSaveDataByType(MonoSingleton<BlackboardManager>.Instance.GetSaveData());
			persistenceManager.WriteSaveDataByType(MonoSingleton<BlackboardManager>.Instance.GetSaveData());
			persistenceManager.WriteSaveDataByType(gameStateManager.InventorySet.GetSaveData());
			persistenceManager.WriteSaveDataByType(gameStateManager.Economy.GetSaveData());
			persistenceManager.WriteSaveDataByType(gameStateManager.Upgrades.GetSaveData());
			persistenceManager.WriteSaveDataByType(gameStateManager.TeaWardrobe.GetSaveData());
			persistenceManager.WriteSaveDataByType(gameStateManager.SpecialsWardrobe.GetSaveData());
			persistenceManager.WriteSaveDataByType(gameStateManager.TrinketWardrobe.GetSaveData());
			persistenceManager.WriteSaveDataByType(gameStateManager.QuestRunner.GetSaveData());
			persistenceManager.WriteSaveDataByType(gameStateManager.MapProgress.GetSaveData());
			persistenceManager.WriteSaveDataByType(gameStateManager.ArenaProgress.GetSaveData());
			
			if (gameStateManager.IsRoguelike)
				persistenceManager.WriteSaveDataByType(gameStateManager.Roguelike.GetSaveData());
			
			persistenceManager.FinishSave();
			persistenceManager.WriteSaveSlotInfo(GenerateSaveSlotInfo());
			persistenceManager.EndCompoundSave();
			saveVar.Lower();
		}

		/// <summary>
		/// Scene data is applied first, then each section is read back by type in the same order
		/// used for saving, with roguelike data read only in roguelike mode. The arena section is
		/// optional: a save without it only logs a warning, and ArenaProgress keeps the state it
		/// was constructed with.
		/// </summary>
		public void PerformPersistenceLoad()
		{
			FindSingletons();
			persistenceManager.BeginLoad();
			var sceneData = persistenceManager.ReadSaveData<BloodlessSaveSceneData>();
			ApplySceneData(sceneData);
			MonoSingleton<DialogueManager>.Instance.LoadSaveData(persistenceManager.ReadSaveData<DialogueSaveData>());
			MonoSingleton<BlackboardManager>.Instance.LoadSaveData(persistenceManager.ReadSaveData<BlackboardManager.SaveData>());
			gameStateManager.InventorySet.LoadSaveData(persistenceManager.ReadSaveData<InventorySet.SaveData>(), refs.items);
			gameStateManager.Economy.LoadSaveData(persistenceManager.ReadSaveData<BloodlessEconomy.SaveData>(), refs.currencies);
			gameStateManager.Upgrades.LoadSaveData(persistenceManager.ReadSaveData<PlayerUpgrades.SaveData>(), refs.actions);
			gameStateManager.TeaWardrobe.LoadSaveData(persistenceManager.ReadSaveData<TeaWardrobe.SaveData>(), refs.tea);
			gameStateManager.SpecialsWardrobe.LoadSaveData(persistenceManager.ReadSaveData<SpecialsWardrobe.SaveData>(), refs.items);
			gameStateManager.TrinketWardrobe.LoadSaveData(persistenceManager.ReadSaveData<SlotWardrobeBase<TrinketItem>.SaveData>(), refs.items);
			gameStateManager.QuestRunner.LoadSaveData(persistenceManager.ReadSaveData<QuestRunner.SaveData>(), refs.questAssets);
			gameStateManager.MapProgress.LoadSaveData(persistenceManager.ReadSaveData<BloodlessMapProgress.SaveData>());
			
			if (gameStateManager.IsRoguelike)
				gameStateManager.Roguelike.LoadSaveData(persistenceManager.ReadSaveData<RoguelikeRunner.SaveData>());

			if (persistenceManager.TryReadSaveData<ArenaProgress.SaveData>(out var arenaSave))
				gameStateManager.ArenaProgress.LoadSaveData(arenaSave);
			else
				Debug.LogWarning("Did not Find Arena Save Data in Save. Ignoring");
			persistenceManager.FinishLoad();
		}

		/// <summary>
		/// Reads persistenceManager without resolving it first, so FindSingletons must already have
		/// run, as the HasSeenEnding check in the state manager's Start ensures.
		/// </summary>
		public void OnGameplaySessionStarted()
		{
			startClockTime = Time.time;
			previousPlayedTime = persistenceManager.GetCurrentSaveSlotInfo().playedTime;
		}

		/// <summary>
		/// The ending status is copied unchanged from the previous slot info, so saving never
		/// alters it. Played time adds this session to the stored total. For example, a stored 3600
		/// with the session started at Time.time 10 and saved at 130 gives 3720.
		/// </summary>
		private BloodlessSaveSlotInfo GenerateSaveSlotInfo()
		{
			BloodlessSaveSlotInfo previousSlotInfo = persistenceManager.GetCurrentSaveSlotInfo();
			var newSlotInfo = new BloodlessSaveSlotInfo
			{
				slotIndex = persistenceManager.GetActiveSaveSlotIndex(),
				hasSave = true,
				timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
				playedTime = previousPlayedTime + (Time.time - startClockTime),
				currentScene = SceneManager.GetActiveScene().name,
				mannen = gameStateManager.Economy.MannenWallet.Balance,
				skillPoints = gameStateManager.Economy.SkillPointWallet.Balance,
				statsHealth = gameStateManager.Upgrades.HealthIncreases,
				statsStamina = gameStateManager.Upgrades.StaminaIncreases,
				statsMana = gameStateManager.Upgrades.ManaIncreases,
				endingStatus = previousSlotInfo.endingStatus,
				gameMode = persistenceManager.ActiveGameMode.Value,
				difficultySetting = gameStateManager.ActiveDifficulty,
			};

			// Only roguelike saves record the highest defeated challenge tier.
			if (persistenceManager.ActiveGameMode == BloodlessGameMode.Roguelike)
				newSlotInfo.roguelikeData.maxDefeatedChallenge = RoguelikeRunner.Instance.ChallengesStatus.MaxDefeatedTier;

			return newSlotInfo;
		}

		/// <summary>
		/// Resolved on every call rather than once in the constructor, so the fields point at the
		/// instances alive at call time.
		/// </summary>
		private void FindSingletons()
		{
			sceneManager = MonoSingleton<MonoSceneManager>.Instance;
			persistenceManager = MonoSingleton<PersistenceManager>.Instance;
			gameStateManager = MonoSingleton<BloodlessGameStateManager>.Instance;
			globalVars = MonoSingleton<BloodlessGlobalVarRefs>.Instance;
			saveVar = globalVars.GetVar<FlagVariable>("save-in-progress");
		}
		
		private BloodlessSaveSceneData GenerateSceneData()
		{
			var sceneData = new BloodlessSaveSceneData();

			// Roguelike saves always resume at the roguelike starting scene and leave the
			// checkpoint unset. Other modes store the current checkpoint scene and its id.
			if (persistenceManager.ActiveGameMode == BloodlessGameMode.Roguelike)
			{
				sceneData.savedScene = gameStateManager.RoguelikeStartingScene;
			}
			else
			{
				sceneData.savedScene = sceneManager.CheckpointSceneId;
				sceneData.savedCheckpoint = sceneManager.CheckpointId;
			}

			return sceneData;
		}

		private void ApplySceneData(BloodlessSaveSceneData sceneData)
		{
			MonoSingleton<MonoSceneManager>.Instance.SetSavedScene(sceneData.savedScene, sceneData.savedCheckpoint);
		}
		
		
	}
}
