/*
 * A creatable asset with three settings: an interval, an `intervalRandomBonus` that defaults to
 * zero, and an `actionQueue` string.
 */
using LanraRen.Common.Utils;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    using UnityEngine;

    [CreateAssetMenu(menuName = "Bloodless/Enemy/ActionStyle")]
    public class EnemyActionStyle : ScriptableObject
    {
        public float interval;

        public float intervalRandomBonus = 0;

        public string actionQueue;
    }
}
