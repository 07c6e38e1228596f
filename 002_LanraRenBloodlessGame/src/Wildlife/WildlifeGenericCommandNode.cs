/*
 * Wildlife action that delegates to a command graph node. Its state asks the connected command
 * node to build a command for the animal's context and runs it. The action finishes when that
 * command reports completion through the callback.
 */
using LanraRen.Common.CommandGraphs;
using LanraRen.Common.Xnode;
using XNode;

namespace LanraRen.BloodlessGame.Wildlife
{
  public class WildlifeGenericCommandNode : WildlifeActionNode
  {
    [Node.Output(Node.ShowBackingValue.Never, Node.ConnectionType.Override, Node.TypeConstraint.Inherited)]
    public CommandGraph.NodeConnection command;

    public override WildlifeAnimal.NodeActionState GenerateState()
    {
      return (WildlifeAnimal.NodeActionState) new WildlifeGenericCommandNode.State(this);
    }

    private class State : WildlifeAnimal.NodeActionState<WildlifeGenericCommandNode>
    {
      public State(WildlifeGenericCommandNode node)
        : base(node)
      {
        this.node = node;
      }

      protected override void Begin()
      {
        this.node.GetOutput<CommandNodeBase>("command").GenerateCommand(this.Context).Run(new System.Action(this.Finish));
      }
    }
  }
}
