/*
 * Runtime spawn built from one authored spawn entry. It reads count, delay and delay mode straight
 * from the entry. It resolves its enemy prefab by looking up the entry's role in the shared enemy
 * dictionary and indexing that list by the entry's variation.
 */
using System.Collections.Generic;
using LanraRen.BloodlessGame.Encounters;
using static LanraRen.BloodlessGame.Encounters.Spawn;
using LanraRen.BloodlessGame.EnemyLogic;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike.Encounters
{
    public class TableEncounterSpawnInstance : IEncounterSpawn
    {
        private readonly TableEncounterPresetAsset.SpawnEntry definition;
        private readonly Dictionary<EnemyRoguelikeRole, List<Enemy>> enemyTable;

        public TableEncounterSpawnInstance(TableEncounterWaveInstance wave,
            TableEncounterPresetAsset.SpawnEntry definition,
            Dictionary<EnemyRoguelikeRole, List<Enemy>> enemyTable)
        {
            this.definition = definition;
            this.enemyTable = enemyTable;
        }

        public Encounter.SpawnPoint GetSpawnPoint(Encounter encounter)
        {
            // A fresh random spawn point is requested on each call, so repeated calls can return
            // different points.
            return encounter.RandomSpawnPoint();
        }

        public Enemy GetEnemyPrefab(Encounter encounter)
        {
            Debug.Log($"Getting prefab for {definition.enemy}, {definition.variation}");
            // This works only when the role's list holds at least variation + 1 enemies, which is
            // the count GetWaves requested. A shorter list from the table makes this index throw.
            return enemyTable[definition.enemy][(int) definition.variation];
        }

        public int EnemyCount => definition.enemyCount;
        public float Delay => definition.delay;
        public DelayMode DelayMode => definition.delayMode;
        /// <summary>
        /// Table spawns carry no dialogue character and never force a single spawn point.
        /// </summary>
        public string DialogueCharId => string.Empty;
        public bool UseSinglePoint => false;
    }
}
