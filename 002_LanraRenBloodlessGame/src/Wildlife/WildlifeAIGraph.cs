/*
 * Wildlife behaviour graph asset that requires a brain node and returns it through GetBrain.
 */
using XNode;
using LanraRen.Common.Xnode;
using UnityEngine;

namespace LanraRen.BloodlessGame.Wildlife
{
  [NodeGraph.RequireNode(typeof (WildlifeAIBrainNode))]
  [CreateAssetMenu(menuName = "Bloodless/Wildlife/Graph")]
  public class WildlifeAIGraph : NodeGraph
  {
    public WildlifeAIBrainNode GetBrain() => this.FindNode<WildlifeAIBrainNode>();
  }
}
