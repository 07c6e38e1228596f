/*
 * Encounter preset pool asset, creatable from the editor menu, whose entries are table-based
 * encounter presets; all selection behaviour comes from the generic pool base.
 */
using LanraRen.BloodlessGame.Encounters;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.Roguelike.Encounters
{
    [CreateAssetMenu(menuName = "Bloodless/Roguelike/Encounter Preset Pool")]
    public class EncounterPresetPool : PoolAsset<TableEncounterPresetAsset>
    {
    }
}
