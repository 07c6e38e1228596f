/*
 * A preset built from authored waves of spawn entries. GetWaves works out how many distinct
 * enemies each role needs and asks the enemy table for them once. It then wraps every wave in an
 * instance that shares that one role-to-enemies dictionary, and each spawn later resolves its
 * prefab from the dictionary by variation index.
 */
using System;
using System.Linq;
using LanraRen.BloodlessGame.Encounters;
using static LanraRen.BloodlessGame.Encounters.Spawn;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike.Encounters
{
    [CreateAssetMenu(menuName = "Bloodless/Roguelike/Encounters/Table Based")]
    public class TableEncounterPresetAsset : EncounterPresetAssetBase
    {
        public WaveEntry[] waves;

        public override IEncounterWave[] GetWaves(RoguelikeEnemyTable table)
        {
            Debug.Log("Fired Get Waves for Table Encounter Preset");
            // Per role, the count needed is the highest variation index used anywhere plus one. If
            // a role appears with variations A and C, the index is 2, so 3 enemies are requested.
            var requirements = waves.SelectMany(w => w.spawns).GroupBy(s => s.enemy)
                .ToDictionary(g => g.Key, g => g.Max(s => (int) s.variation) + 1);

            var enemies = table.BuildEnemySet(requirements);

            // All waves receive the same dictionary, so a given role and variation maps to the
            // same prefab in every wave of this encounter.
            return waves.Select(w => new TableEncounterWaveInstance(this, w, enemies)).ToArray();
        }

        [Serializable]
        public class WaveEntry
        {
            public SpawnEntry[] spawns;
        }

        [Serializable]
        public class SpawnEntry
        {
            public EnemyRoguelikeRole enemy;
            public SpawnVariation variation = SpawnVariation.A;
            [Min(1)] public int enemyCount = 1;
            public DelayMode delayMode;
            public float delay;

            /// <summary>
            /// Indexed by the role's enum value, so only role values 0 through 4 have a colour.
            /// </summary>
            private static Color[] RoleColors = new[]
            {
                (ColorUtils.PastelGreen + ColorUtils.LightGray)*0.5f,
                ColorUtils.PastelYellow,
                (ColorUtils.Salmon + ColorUtils.PastelYellow)*0.5f,
                ColorUtils.PastelRed,
                ColorUtils.PastelPurple,
            };

            /// <summary>
            /// Indexed by the variation's enum value, with one colour per variation A, B and C.
            /// </summary>
            private static Color[] VariationColors = new[]
            {
                ColorUtils.PastelPurple,
                ColorUtils.SkyBlue,
                ColorUtils.Gold,
            };

            private Color GetRoleColor => RoleColors[(int)enemy];
            private Color GetVariationColor => VariationColors[(int)variation];
        }

        /// <summary>
        /// The numeric value of a variation is its index into the list of enemies drawn for a role.
        /// </summary>
        public enum SpawnVariation
        {
            A,
            B,
            C
        }
    }
}
