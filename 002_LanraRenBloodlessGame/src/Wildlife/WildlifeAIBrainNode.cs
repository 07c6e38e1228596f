/*
 * Root node of a wildlife graph. It holds the idle animation, default movement, runaway settings
 * and the min and max interval between idle actions. It returns the action nodes linked to its
 * idleActions output as the starting points of the idle loop.
 */
using UnityEngine;
using XNode;
using LanraRen.Common.Xnode;

namespace LanraRen.BloodlessGame.Wildlife
{
  public class WildlifeAIBrainNode : Node
  {
    public string idleAnimation;
    public WildlifeAnimal.MovementSetup defaultMovement;
    public WildlifeAnimal.RunawaySetup runawaySetup;
    [Output(Node.ShowBackingValue.Never, Node.ConnectionType.Multiple)]
    public WildlifeGraphConnections.Action idleActions; //Idle actions - startpoint for idle loop
    public float idleActionIntervalMin = 1f;
    public float idleActionIntervalMax = 4f;

    public WildlifeActionNode[] GetIdleBehaviourNodes()
    {
      return this.GetOutputsArray<WildlifeActionNode>("idleActions");
    }
  }
}
