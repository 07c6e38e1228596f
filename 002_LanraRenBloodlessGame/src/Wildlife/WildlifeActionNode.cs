/*
 * Base for wildlife action nodes. Each takes one incoming action link, can chain one followup
 * action, and creates the runtime state that carries out the action.
 */
using LanraRen.Common.Xnode;
using XNode;

namespace LanraRen.BloodlessGame.Wildlife
{
  public abstract class WildlifeActionNode : Node
  {
    [Input(Node.ShowBackingValue.Unconnected, Node.ConnectionType.Override)]
    public WildlifeGraphConnections.Action action;
    [Output(Node.ShowBackingValue.Never, Node.ConnectionType.Override)]
    public WildlifeGraphConnections.Action followup;

    public abstract WildlifeAnimal.NodeActionState GenerateState();

    public WildlifeActionNode GetFollowupActionNode()
    {
      // Returns the node connected to the followup output, which is the next action in the chain.
      return this.GetOutput<WildlifeActionNode>("followup");
    }
  }
}
