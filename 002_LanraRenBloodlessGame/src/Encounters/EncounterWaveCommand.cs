/*
 * Runs one encounter wave as a Command. The constructor instantiates every enemy of every spawn up
 * front, under an inactive wave root with one inactive group per spawn. OnRun activates the root,
 * counts editor-placed enemies as alive, and schedules each spawn group to switch on after its
 * delay. Every activated enemy is locked to the player, reparented under the encounter's enemies
 * group and watched for defeat. The command finishes once no enemy is alive and no scheduled spawn
 * remains, or when Disband defeats the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JammerTools.Commands;
using JammerTools.Common;
using LanraRen.BloodlessGame.EnemyLogic;
using UnityEngine;

namespace LanraRen.BloodlessGame.Encounters
{
	public class EncounterWaveCommand : Command
	{
		/// <summary>
		/// Used here only to name the wave root and in log output.
		/// </summary>
		public int? index { get; private set; }

		public IEnumerable<Enemy> AliveEnemies => aliveEnemies;

		public EncounterWaveCommand(IEncounterWave wave, Encounter encounter, int? index, params Enemy[] editorSpawnedEnemies)
		{
			this.wave = wave;
			this.spawns = wave.GetSpawns();
			this.index = index;
			this.encounter = encounter;
			this.editorSpawnedEnemies = editorSpawnedEnemies;
			BuildPooledEnemies();
			this.aliveEnemies = new List<Enemy>();
		}

		protected override void OnRun()
		{
			this.prevDelay = 0;
			this.waveRoot.gameObject.SetActive(true);

			foreach(Enemy e in editorSpawnedEnemies)
			{
				e.enabled = true;
				ActivateEnemy(e, true);
			}
			
			foreach(IEncounterSpawn spawn in spawns)
			{
				// Counting before the wait means a pending spawn keeps the wave alive even if
				// every enemy already present is defeated meanwhile.
				spawnsRemaining++;
				// Example: FromStart 1 then FromPrevious 2 fire at 1 and 3 seconds. A following
				// FromStart 2 fires at 2, and a FromPrevious after that counts from 2.
				float delay = CalculateDelay(spawn);
				Wait.ForSecondsThenDo(delay, () => RunSpawn(spawn));	
				prevDelay = delay;
			}
		}

		private void RunSpawn(IEncounterSpawn spawn)
		{
			// Spawns still waiting when the wave has finished or been disbanded are dropped.
			if (HasFinished) return;
			
			spawnsRemaining--;
			var group = this.spawnGroups[spawn];
			group.groupRoot.SetActive(true);
			
			int i = 0;
			foreach (Enemy e in group.enemies)
			{
				ActivateEnemy(e);
				
				// Only the first enemy of the group takes the dialogue id, and its fleeing is
				// turned off; every other enemy may flee.
				if (!string.IsNullOrEmpty(spawn.DialogueCharId) && i == 0)
				{
					SetupAsDialogueChar(e, spawn.DialogueCharId);
				}
				else
				{
					e.GetComponent<EnemyBody>().fleeParameters.fleeEnabled = true;
				}
				
				Debug.Log($"Enemy Spawned. Alive Enemies: {aliveEnemyCount}", e);
				i++;
			}
		}

		private void SetupAsDialogueChar(Enemy enemy, string id)
		{
			enemy.GetComponent<EnemyBody>().fleeParameters.fleeEnabled = false;
			enemy.GetComponent<LanraRen.Common.Dialogue.DialogueCharacter>().Id = id;
		}

		private void ActivateEnemy(Enemy enemy, bool preSpawned = false)
		{
			// Editor-placed enemies pass preSpawned true, so they skip OnSpawnedByEncounter but
			// are still counted and watched for defeat.
			aliveEnemyCount++;
			aliveEnemies.Add(enemy);
			enemy.LockToPlayerGlobally(); //enemy cannot leave the encounter
			if (!preSpawned) enemy.OnSpawnedByEncounter(encounter);
			enemy.transform.parent = encounter.EnemiesGroup;
			enemy.Defeated += EnemyDefeated;	
		}

		/// <summary>
		/// Defeats all enemies alive in the wave and ends the wave - called most likely when the player dies
		/// </summary>
		public void Disband()
		{
			// Iterates a copy because EnemyDefeated removes entries from aliveEnemies if an enemy
			// reports defeat during the loop.
			foreach (Enemy e in aliveEnemies.ToArray())
			{
				e.Defeat();
			}
			// A defeat in the loop may already have finished the wave through EnemyDefeated.
			if (!HasFinished) Finish();
		}

		private void EnemyDefeated(Enemy e)
		{
			aliveEnemyCount--;
			aliveEnemies.Remove(e);
			encounter.OnEnemyDefeated(e);
			Debug.Log($"Enemy Dead. Alive Enemies: {aliveEnemyCount}, Remaining Spawns {spawnsRemaining}", e);
			// Both counters must reach zero. With 2 enemies alive and 1 spawn pending, defeating
			// both leaves spawnsRemaining at 1 and the wave goes on.
			if (aliveEnemyCount == 0 && spawnsRemaining == 0)
			{
				Finish();
			}
		}

		private float CalculateDelay(IEncounterSpawn spawn)
		{
			switch (spawn.DelayMode)
			{
				case Spawn.DelayMode.FromPrevious:
					return spawn.Delay + prevDelay;
				case Spawn.DelayMode.FromStart:
					return spawn.Delay;
				default:
					throw new NotImplementedException();
			}
		}

		#region WAVE OBJECT GENERATION
		private IEncounterWave wave;
		private Encounter encounter;
		
		private Enemy[] editorSpawnedEnemies;
		private List<Enemy> buildPooledEnemies;
		private List<Enemy> aliveEnemies;

		private float prevDelay;
		private int spawnsRemaining;
		private int aliveEnemyCount;

		private GameObject waveRoot;
		/// <summary>
		/// Keyed by spawn entry, linking each one to the group root and enemy list that
		/// BuildPooledEnemies made for it.
		/// </summary>
		private Dictionary<IEncounterSpawn, (GameObject groupRoot, List<Enemy> enemies)> spawnGroups;

		private readonly IReadOnlyList<IEncounterSpawn> spawns;
		
		private void BuildPooledEnemies()
		{
			Debug.Log($"Building Pooled Enemies for Wave {index} - wave is {wave.GetType().Name}");
			
			waveRoot = new GameObject($"[WAVE -{index}]");
			waveRoot.transform.SetParent(encounter.transform, false);

			spawnGroups = new Dictionary<IEncounterSpawn, (GameObject groupRoot, List<Enemy> enemies)>();

			int spawnGroupNum = 0;
			foreach (IEncounterSpawn spawn in spawns)
			{
				GameObject spawnGroup = new GameObject($"[SPAWN - {spawnGroupNum}]");
				spawnGroup.transform.SetParent(waveRoot.transform);
				
				var enemies = BuildSpawn(spawn, spawnGroup.transform);
				spawnGroups[spawn] = (spawnGroup, enemies);
				// Groups start inactive and are switched on one at a time by RunSpawn.
				spawnGroup.gameObject.SetActive(false);
				spawnGroupNum++;
			}
			
			waveRoot.gameObject.SetActive(false);
		}

		private List<Enemy> BuildSpawn(IEncounterSpawn spawn, Transform parent)
		{
			bool singlePoint = spawn.UseSinglePoint;
			var spawnPoint = spawn.GetSpawnPoint(encounter);
			var enemy = spawn.GetEnemyPrefab(encounter);
			var results = new List<Enemy>();
			
			for (int i = 0; i < spawn.EnemyCount; i++)
			{
				// Each enemy lands at a random point within spawnRange of the spawn point in the
				// XY plane. For example, a range of 1 scatters a squad over a unit-radius disc.
				Vector3 spawnPos = spawnPoint.transform.position + (Vector3) UnityEngine.Random.insideUnitCircle * spawnPoint.spawnRange;
				var e = UnityEngine.Object.Instantiate(enemy, spawnPos, Quaternion.identity, parent);
				results.Add(e);
				// For single-point spawns the whole squad shares one point; otherwise a fresh
				// point is requested for each enemy.
				if (!singlePoint)
				{
					spawnPoint = spawn.GetSpawnPoint(encounter);
				}
			}
			
			return results;
		}

		#endregion
	}

}
