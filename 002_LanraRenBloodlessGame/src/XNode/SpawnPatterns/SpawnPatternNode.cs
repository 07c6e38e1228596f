/*
 * Base for spawn pattern nodes. Given a start and a target position, each returns spawn positions
 * paired with delays. It takes its target input through the empty Connection type.
 */
using System;
using System.Collections.Generic;
using LanraRen.BloodlessGame.XNode;
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame.XNode.SpawnPatterns
{
  public abstract class SpawnPatternNode : Node
  {
    [Input] public SpawnPatternNode.Connection target;

    public abstract IEnumerable<(Vector3 position, float delay)> GetSpawnPattern(
      Vector3 start,
      Vector3 targetPos);

    [Serializable]
    public class Connection
    {
    }
  }
}
