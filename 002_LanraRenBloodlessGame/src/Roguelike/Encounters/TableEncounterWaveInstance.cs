/*
 * Runtime wave that turns one authored wave entry into spawn instances that all share the
 * encounter's enemy dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using LanraRen.BloodlessGame.Encounters;
using LanraRen.BloodlessGame.EnemyLogic;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike.Encounters
{
    public class TableEncounterWaveInstance : IEncounterWave
    {
        public readonly TableEncounterPresetAsset Preset;
        private readonly IEnumerable<TableEncounterSpawnInstance> spawns;

        public TableEncounterWaveInstance(TableEncounterPresetAsset preset,
            TableEncounterPresetAsset.WaveEntry definition,
            Dictionary<EnemyRoguelikeRole, List<Enemy>> enemyTable)
        {
            Preset = preset;
            // Select is deferred, so no spawn instances exist yet. Every enumeration of this
            // sequence builds new ones.
            spawns = definition.spawns.Select(s => new TableEncounterSpawnInstance(this, s, enemyTable));
        }

        public IReadOnlyList<IEncounterSpawn> GetSpawns()
        {
            // Each call materialises a new list of newly constructed spawn instances.
            return spawns.ToList();
        }
    }
}
