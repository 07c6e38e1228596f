/*
 * xNode graph asset that requires AchievementNode nodes. GetAchievements filters its node list,
 * lazily, down to those nodes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using XNode;

namespace LanraRen.Common.Quests.Achievements
{
    [CreateAssetMenu(menuName = "Common/Achievements/Achievement Set Graph")]
    [NodeGraph.RequireNode(typeof(AchievementNode))]
    public class AchievementSetGraph : NodeGraph
    {
        public IEnumerable<AchievementNode> GetAchievements()
        {
            return nodes.OfType<AchievementNode>();
        }
    }
}
