/*
 * Node graph that holds continuity start nodes, each heading a chain of step nodes linked through
 * the `firstNode` and then `nextNode` ports. The director reads these chains as separate paths.
 */
using System.Linq;
using JammerTools.Common;
using LanraRen.Common.Xnode;
using XNode;
using Node = XNode.Node;

namespace LanraRen.Common.Dialogue {
    
    
    [NodeGraph.RequireNode(typeof(DialogueContinuityStartNode))]
    public class DialogueContinuityGraph : NodeGraph {
        
        void OnValidate()
        {
        }

        /// <summary>
        /// Uses only the first start node FindNode returns, unlike GetStepPaths, which covers every
        /// start node.
        /// </summary>
        public ContinuityStepNodeBase[] GetOrderedSteps()
        {
            DialogueContinuityStartNode start = this.FindNode<DialogueContinuityStartNode>();
            return start.GetPath<ContinuityStepNodeBase>("nextNode", "firstNode");
        }

        public (DialogueContinuityStartNode start, ContinuityStepNodeBase[] steps)[] GetStepPaths()
        {
            // Sorting by y puts the start node drawn highest in the editor first, so its path is
            // refreshed first.
            return nodes.OfType<DialogueContinuityStartNode>().OrderBy(n => n.position.y).Select(n => (n, GetStepPath(n))).ToArray();
        }
        internal static ContinuityStepNodeBase[] GetStepPath(DialogueContinuityStartNode node) => node.GetPath<ContinuityStepNodeBase>("nextNode", "firstNode");
    }
}
