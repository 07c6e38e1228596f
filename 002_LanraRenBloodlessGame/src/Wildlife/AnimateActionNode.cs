/*
 * Graph action that turns a wildlife animal to the configured direction, plays a named animator
 * state, and finishes either after a number of clip loops or after a fixed time in the state. The
 * node holds the settings, and GenerateState creates the per-run State that does the work.
 */
using System;
using DG.Tweening;
using JammerTools.Common;
using XNode;

namespace LanraRen.BloodlessGame.Wildlife
{
  public class AnimateActionNode : WildlifeActionNode
  {
    public string id = "accent";
    public int loops = 1;
    public AnimateActionNode.Mode mode;
    public float timedDuration = float.PositiveInfinity;
    public WildlifeAnimal.State.LookDirection lookDirection;

    public override WildlifeAnimal.NodeActionState GenerateState()
    {
      return (WildlifeAnimal.NodeActionState) new AnimateActionNode.State(this);
    }

    public enum Mode
    {
      Loops,
      Time,
    }

    private class State : WildlifeAnimal.NodeActionState<AnimateActionNode>
    {
      private Tweener tween;

      public State(AnimateActionNode node)
        : base(node)
      {
        this.node = node;
      }

      protected override void Begin()
      {
        this.SetFlip(this.node.lookDirection);
        this.Animator.Play(this.node.id);
        if (this.node.mode != AnimateActionNode.Mode.Loops)
          return;
        // Waits one frame so the animator has entered the new state before clip length and speed
        // are read. Example: a 0.5 s clip at speed 1 with loops 3 finishes after 1.5 s.
        Wait.OneFrameThenDo((Action) (() =>
        {
          this.Animator.GetCurrentAnimatorClipInfo(0);
          Wait.ForSecondsThenDo((float) this.Animator.GetCurrentAnimatorClipInfo(0)[0].clip.length / this.Animator.GetCurrentAnimatorStateInfo(0).speed * (float) this.node.loops, (Action) (() => this.Finish()));
        }));
      }

      public override void Update()
      {
        // In Time mode the action finishes once TimeInState exceeds timedDuration. With the
        // default of infinity it never finishes by itself.
        if (this.node.mode != AnimateActionNode.Mode.Time || (double) this.TimeInState <= (double) this.node.timedDuration)
          return;
        this.Finish();
      }

      protected override void OnCancel()
      {
        TweenExtensions.Kill((Tween) this.tween);
      }
    }
  }
}
