/*
 * Graph action that tweens a wildlife animal to a roam target while playing the movement animation
 * and facing the target. The target is either a random point within roamBaseDistance of the
 * current position or the state's next roam destination. It can optionally be snapped to the 2D
 * navmesh. The action finishes when the tween completes, and the tween is killed on cancel.
 */
using System;
using DG.Tweening;
using LanraRen.Common.Utils;
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame.Wildlife
{
  public class RoamMovementNode : WildlifeActionNode
  {
    public RoamMovementNode.Mode mode;
    public bool avoidWalls;

    public override WildlifeAnimal.NodeActionState GenerateState()
    {
      return (WildlifeAnimal.NodeActionState) new RoamMovementNode.State(this);
    }

    public enum Mode
    {
      Anywhere,
      CloseToStart,
    }

    private class State : WildlifeAnimal.NodeActionState<RoamMovementNode>
    {
      private Tweener tween;

      public State(RoamMovementNode node)
        : base(node)
      {
        this.node = node;
      }

      protected override void Begin()
      {
        this.Animator.Play(this.movement.animation);
        Vector3 targetPos = this.CalculateTargetPos();
        this.LookAt(targetPos);
        // Duration is distance divided by speed, so travel speed stays the same for any distance.
        // Example: 3 units at speed 2 takes 1.5 s.
        float duration = (targetPos - this.currPosition).magnitude / this.movement.speed;
        this.tween = this.Context.transform.DOMove(targetPos, duration).SetEase<Tweener>(this.movement.easing).OnComplete<Tweener>(new TweenCallback(this.Finish));
      }

      private Vector3 CalculateTargetPos()
      {
        Vector3 vector3;
        switch (this.node.mode)
        {
          case RoamMovementNode.Mode.Anywhere:
            // insideUnitCircle gives a point in the XY plane with z 0, scaled to at most
            // roamBaseDistance from the animal.
            vector3 = this.Context.transform.position + (Vector3) UnityEngine.Random.insideUnitCircle * this.movement.roamBaseDistance;
            break;
          case RoamMovementNode.Mode.CloseToStart:
            vector3 = this.GetNextRoamDestiny();
            break;
          default:
            throw new ArgumentOutOfRangeException();
        }
        if (this.node.avoidWalls)
        {
          NavMeshHit2D navMeshHit2D;
          // Samples within a 1 unit radius. If sampling finds nothing, the unsnapped point is used
          // as the target.
          if (NavMesh2D.SamplePosition((Vector2) vector3, out navMeshHit2D, 1.0f, -1))
            vector3 = (Vector3) navMeshHit2D.position;
        }
        return vector3;
      }

      protected override void OnCancel() => TweenExtensions.Kill((Tween) this.tween);
    }
  }
}
