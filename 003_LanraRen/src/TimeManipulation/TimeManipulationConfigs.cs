/*
 * Config asset for TimeManipulationController: the bool variable it sets to mirror the freeze
 * state, and the named modifier presets used by AddModifierByPreset.
 */
using UnityEngine;
using LanraRen.Common.Utils;
using LanraRen.Blackboards;

namespace LanraRen.TimeManipulation
{
    [CreateAssetMenu(menuName = "Common/Configs/TimeManipulation")]
    public class TimeManipulationConfigs : ScriptableObject
    {
        public BoolVariable IsFrozenVar;
        public GenericDictionary<string, TimeManipulationController.ModifierPreset> presets;
    }
}
