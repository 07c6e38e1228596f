/*
 * Asset listing blackboard variables whose declared scope is checked against the game blackboard
 * when a save loads.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanraRen.Blackboards
{
    [CreateAssetMenu(menuName = "Common/Configs/BlackboardManagerConfigs")]
    public class BlackboardManagerConfigs : ScriptableObject
    {
        public List<BlackboardVariable> verifyScopeOnLoad;
    }
}
