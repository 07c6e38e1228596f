/*
 * Spawn pattern that aims a cone of beams at the target, rotated by arcOffset. It places
 * spawnsPerBeam points along each beam between startRange and maxRange using spawnCurve, with
 * optional random jitter in angle and distance. First it probes the 2D navmesh in the aimed
 * direction. If that probe fails, failBehaviour either flips the cone from the target or from the
 * spawner, or cancels, which yields no spawns. Each point's delay is its pattern position or a
 * random value.
 */
using System;
using System.Collections.Generic;
using LanraRen.BloodlessGame.XNode;
using LanraRen.Common.Utils;
using LanraRen.External.Navmesh2DExtensions;
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame.XNode.SpawnPatterns
{
  [CreateNodeMenu("BloodlessGame/Combat/Spawn Patterns/Smart Cone")]
  public class SmartConeNode : SpawnPatternNode
  {
    public float arc = 45f;
    public float startRange = 1.5f;
    public float maxRange = 3.5f;
    public int beams = 1;
    public int spawnsPerBeam = 3;
    public float arcOffset = 0.0f;
    [Range(0.0f, 1f)]
    public float arcSpread = 0.0f;
    [Range(0.0f, 1f)]
    public float lineSpread = 0.0f;
    public SmartConeNode.TimeMode timeMode;
    public AnimationCurve spawnCurve = AnimationCurve.Linear(0.0f, 0.0f, 1f, 1f);
    public SmartConeNode.FailBehaviour failBehaviour;
    private const float RangeThresholdBase = 0.4f;

    /// <summary>
    /// Fraction of maxRange that counts as enough open navmesh: startRange plus 40% of the span,
    /// divided by maxRange. With defaults 1.5 and 3.5 this is (1.5 + 2 × 0.4) / 3.5 = 2.3 / 3.5 ≈
    /// 0.657.
    /// </summary>
    private float RangeAcceptThreshold
    {
      get
      {
        float num = this.maxRange - this.startRange;
        return (this.startRange + num * RangeThresholdBase) / this.maxRange;
      }
    }

    public override IEnumerable<(Vector3 position, float delay)> GetSpawnPattern(
      Vector3 start,
      Vector3 targetPos)
    {
      Vector2 toTarget = (Vector2) (targetPos - start);
      toTarget = (Vector2) (Quaternion.AngleAxis(this.arcOffset, Vector3.forward) * (Vector3) toTarget);
      float foundRange;
      // TryFindRange can move start and flip toTarget by reference, so the pattern below uses the
      // adjusted origin and direction. foundRange is used only for the debug lines.
      if (!this.TryFindRange(ref start, ref toTarget, out foundRange))
        return (IEnumerable<(Vector3 position, float delay)>) Array.Empty<(Vector3 position, float delay)>();
      Vector2[] spreadPattern = MathExtensions.CreateSpreadPattern(toTarget.normalized, this.arc, this.beams);
      List<(Vector3 position, float delay)> valueTupleList = new List<(Vector3 position, float delay)>(spreadPattern.Length * this.spawnsPerBeam);
      // Each 2D beam direction converts to a Vector3 with z 0.
      foreach (Vector3 vector3 in spreadPattern)
      {
        foreach (float a in this.spawnCurve.ScalePattern(this.spawnsPerBeam))
        {
          // The bound of the random rotation scales with arcSpread times half the arc.
          Quaternion quaternion = MathExtensions.RandomRotate(this.arcSpread * this.arc * 0.5f);
          // f is the curve sample plus jitter between -lineSpread and +lineSpread, and it is not
          // clamped. Example: a sample of 0.5 with lineSpread 0.2 gives f from 0.3 to 0.7, which
          // with the default ranges means 2.1 to 2.9 units from start. In FromPattern mode f is
          // also the delay.
          float f = a + (float) (((double) UnityEngine.Random.value - 0.5) * 2.0) * this.lineSpread;
          Vector3 position = start + quaternion * vector3 * (this.startRange + (this.maxRange - this.startRange) * f);
          float delay;
          switch (this.timeMode)
          {
            case SmartConeNode.TimeMode.FromPattern:
              delay = f;
              break;
            case SmartConeNode.TimeMode.Random:
              delay = UnityEngine.Random.value;
              break;
            default:
              throw new ArgumentOutOfRangeException();
          }
          valueTupleList.Add((position, delay));
        }
      }
      return (IEnumerable<(Vector3 position, float delay)>) valueTupleList;
    }

    private bool TryFindRange(
      ref Vector3 start,
      ref Vector2 toTarget,
      out float foundRange)
    {
      bool flag = start.TryFindNavmesh2DRangeInDirection(toTarget, this.maxRange, out foundRange, this.RangeAcceptThreshold);
      // Draws the first probe for 1.5 s: green when the found range is within 0.1 of maxRange,
      // yellow otherwise.
      Debug.DrawLine(start, start + toTarget.To3D().normalized * foundRange, Math.Abs(foundRange - this.maxRange) < 0.10000000149011612 ? Color.green : Color.yellow, 1.5f);
      if (flag)
        return true;
      switch (this.failBehaviour)
      {
        case SmartConeNode.FailBehaviour.ReflectFromTarget:
          // Probes back from start + toTarget, the offset-rotated target point, toward the
          // spawner. On success, start moves to that point and the direction flips, so the cone
          // fires back from the target.
          flag = (toTarget + (Vector2) start).TryFindNavmesh2DRangeInDirection(-toTarget, this.maxRange, out foundRange, this.RangeAcceptThreshold);
          if (flag)
          {
            start += toTarget.To3D();
            toTarget = -toTarget;
          }
          break;
        case SmartConeNode.FailBehaviour.ReflectFromSelf:
          // Keeps start and probes the opposite direction instead.
          flag = start.TryFindNavmesh2DRangeInDirection(-toTarget, this.maxRange, out foundRange, this.RangeAcceptThreshold);
          if (flag)
            toTarget = -toTarget;
          break;
        case SmartConeNode.FailBehaviour.Cancel:
          break;
        default:
          throw new IndexOutOfRangeException();
      }
      // Red marks a failed probe, which always applies to Cancel.
      Color color = Color.red;
      if (flag)
        color = Math.Abs(foundRange - this.maxRange) < 0.10000000149011612 ? Color.green : Color.yellow;
      Debug.DrawLine(start, start + toTarget.To3D().normalized * foundRange, color, 1.5f);
      return flag;
    }

    public enum FailBehaviour
    {
      ReflectFromTarget,
      ReflectFromSelf,
      Cancel,
    }

    public enum TimeMode
    {
      FromPattern,
      Random,
    }
  }
}
