/*
 * Asset holding the starting value of each global game parameter, keyed by stat id.
 */
using LanraRen.Common.Utils;

using UnityEngine;

namespace LanraRen.BloodlessGame
{
    [CreateAssetMenu(menuName = "Bloodless/Settings/Global Game Parameters")]
    public class BloodlessGlobalGameParameterConfigs : ScriptableObject
    {
        public GenericDictionary<string, float> startingVars;
    }
}
