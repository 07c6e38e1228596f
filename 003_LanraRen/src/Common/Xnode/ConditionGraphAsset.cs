/*
 * Defines a condition graph whose Evaluate runs the first ConditionGraphStartNode it finds,
 * passing a null argument.
 */
using System.Linq;
using UnityEngine;
using XNode;

namespace LanraRen.Common.Xnode
{
    [CreateAssetMenu(menuName = "Common/Conditions/Graph")]
    [NodeGraph.RequireNode(typeof(ConditionGraphStartNode))]
    public class ConditionGraphAsset : NodeGraph
    {
        private ConditionGraphStartNode startNode;

        public bool Evaluate()
        {
            // The start node is cached in OnEnable and looked up again here if it is still null. A
            // graph without a start node throws NullReferenceException.
            if (startNode == null)
                startNode = nodes.OfType<ConditionGraphStartNode>().FirstOrDefault();
            return startNode.Evaluate(null);
        }

        private void OnEnable()
        {
            startNode = nodes.OfType<ConditionGraphStartNode>().FirstOrDefault();
        }
    }
}
