/*
 * The entry node of an enemy attack graph. Its "first" output starts the action chain, and hit
 * actions read its range and rangeTolerance when they are built.
 */
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [System.Serializable]
    public class AttackAssetStartingNode : Node
    {
        [Output()]
        public AttackNodeConnections.AttackConnection first;

        public LanraRen.Common.Animation.AnimationSetup animationsRef;
        public float range = 3f;
        public float rangeTolerance = 0.2f;

        /// <summary>
        /// Unity calls OnValidate on inspector edits, and the graph then refreshes its starting
        /// data. Graphs of any other type are skipped.
        /// </summary>
        private void OnValidate()
        {
            var graph = this.graph as EnemyAttackGraph;
            if (graph != null)
            {
                graph.RefreshStartingNodeData();
            }
        }
    }
}
