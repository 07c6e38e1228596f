/*
 * Serializable single spawn entry of an encounter wave. It exposes its delay, delay mode, dialogue
 * id and enemy count through IEncounterSpawn, and resolves its spawn point and enemy prefab by
 * passing its references to the Encounter.
 */
using System;
using LanraRen.BloodlessGame.EnemyLogic;
using UnityEngine;

namespace LanraRen.BloodlessGame.Encounters
{
	[Serializable]
	public class Spawn : IEncounterSpawn
	{
		public enum DelayMode
		{
			FromPrevious, FromStart
		}

		public DelayMode delayMode;
		public float delay;
		/// <summary>
		/// Always true, so EncounterWaveCommand places the whole squad of enemyCount around one
		/// spawn point.
		/// </summary>
		public bool UseSinglePoint => true;
		public string dialogueCharId;

		public SpawnPointReference spawnPoint;
		public EnemyReference enemy;
		public int enemyCount = 1; // Usually 1, but > 1 for spawning a squad

		Encounter.SpawnPoint IEncounterSpawn.GetSpawnPoint(Encounter encounter)
		{
			return encounter.GetSpawnPoint(spawnPoint);
		}

		Enemy IEncounterSpawn.GetEnemyPrefab(Encounter encounter)
		{
			return encounter.GetEnemyPrefab(enemy);
		}

		int IEncounterSpawn.EnemyCount => enemyCount;
		float IEncounterSpawn.Delay => delay;
		Spawn.DelayMode IEncounterSpawn.DelayMode => delayMode;
		string IEncounterSpawn.DialogueCharId => dialogueCharId;
	}

}
