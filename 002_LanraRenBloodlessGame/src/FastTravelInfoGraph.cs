/*
 * Scriptable xNode graph asset that lists a FastTravelSceneInfoNode for each fast travel scene and
 * names the quest that unlocks fast travel. GenerateSceneInfo lazily wraps each info node in a
 * FastTravelSceneInfo bound to the given progress object.
 */
using System.Collections.Generic;
using System.Linq;
using LanraRen.Common.Quests;
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame
{
    [CreateAssetMenu(menuName = "Bloodless/Settings/Fast Travel Info Graph")]
    public class FastTravelInfoGraph : NodeGraph
    {
        public QuestAsset fastTravelQuest;
        public IEnumerable<FastTravelSceneInfo> GenerateSceneInfo(BloodlessMapProgress.FastTravel fastTravel)
            => AllInfoNodes.Select(n => new FastTravelSceneInfo(fastTravel, n));

        /// <summary>
        /// Nodes of any other type in the graph are skipped.
        /// </summary>
        public IEnumerable<FastTravelSceneInfoNode> AllInfoNodes => nodes.OfType<FastTravelSceneInfoNode>();
    }
}
