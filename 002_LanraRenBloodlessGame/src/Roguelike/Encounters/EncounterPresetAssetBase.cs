/*
 * Abstract asset that turns an enemy table into the array of waves an encounter runs.
 */
using LanraRen.BloodlessGame.Encounters;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike.Encounters
{
    public abstract class EncounterPresetAssetBase : ScriptableObject
    {
        public abstract IEncounterWave[] GetWaves(RoguelikeEnemyTable presetEnemyTable);
    }
}
