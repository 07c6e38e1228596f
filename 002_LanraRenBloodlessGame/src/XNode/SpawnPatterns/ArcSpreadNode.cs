/*
 * Spawn pattern that places amount points around start, spread across an arc centred on the
 * direction to the target. Every point has zero delay.
 */
using System.Collections.Generic;
using LanraRen.BloodlessGame.XNode;
using LanraRen.Common.Utils;
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame.XNode.SpawnPatterns
{
  [CreateNodeMenu("BloodlessGame/Combat/Spawn Patterns/Arc Spread")]
  public class ArcSpreadNode : SpawnPatternNode
  {
    public float arc = 45f;
    public int amount = 3;
    public float distance = 1.5f;

    public override IEnumerable<(Vector3 position, float delay)> GetSpawnPattern(
      Vector3 start,
      Vector3 targetPos)
    {
      // The direction is normalized in 3D and then cast to 2D, so any z difference between start
      // and target is dropped.
      Vector2[] spreadPattern = MathExtensions.CreateSpreadPattern((Vector2) (targetPos - start).normalized, this.arc, this.amount);
      (Vector3 position, float delay)[] spawnPattern = new (Vector3 position, float delay)[spreadPattern.Length];
      for (int index = 0; index < spreadPattern.Length; ++index)
        spawnPattern[index] = (start + (spreadPattern[index] * this.distance).To3D(), 0.0f);
      return (IEnumerable<(Vector3 position, float delay)>) spawnPattern;
    }
  }
}
