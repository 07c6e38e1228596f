/*
 * Queries 2D physics colliders, triggers included, at a point or inside a box, and reads their
 * FloorArea components. FindFloor returns the first FloorArea found, or null. The TryFindWater
 * overloads report whether any water floor was hit and whether any of it was deep. With no overlap
 * at all they return (false, false).
 */
using System.Collections.Generic;
using System.Linq;
using LanraRen.BloodlessGame.Floor;
using LanraRen.Common;
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.Rendering.Universal;

public static class FloorUtils {
  public static FloorArea FindFloor(Vector3 position) {
    var filter = default(ContactFilter2D);
    var results = new List<Collider2D>();
    filter.useTriggers = true;
    if (Physics2D.OverlapPoint(position, filter, results) > 0) {
      var floor=results.Select(c => c.GetComponent<FloorArea>()).FirstOrDefault(f=>f!=null);
      return floor;
    }
    else {
      return null;
    }
  }

  public static (bool found, bool hasDeepWater) TryFindWater(Vector3 position) {
    var filter = default(ContactFilter2D);
    var results = new List<Collider2D>();
    filter.useTriggers = true;
    if (Physics2D.OverlapPoint(position, filter, results) > 0) {
      return HasWater(results);
    }
    else {
      return default;
    }
  }

  public static (bool found, bool hasDeepWater) TryFindWater(Rect rect, bool flip=false) {
    // With flip, the box moves one full width toward negative x. rect.position is then passed to
    // OverlapBox as the box centre.
    if (flip) rect.x -= rect.width;
    var filter = default(ContactFilter2D);
    var results = new List<Collider2D>();
    filter.useTriggers = true;
    if (Physics2D.OverlapBox(rect.position, rect.size, 0, filter, results) > 0) {
      return HasWater(results);
    }
    else {
      return default;
    }
  }

  private static (bool found, bool hasDeepWater) HasWater(List<Collider2D> results) {
    var floors=results.Select(c => c.GetComponent<FloorArea>()).Where(f=>f!=null).ToArray();
    // Puddles count as found water, but only WaterDeep sets hasDeepWater.
    return (floors.Any(f=>f.Type is FloorType.WaterDeep or FloorType.WaterPuddle),floors.Any(f=>f.Type is FloorType.WaterDeep));
  }
}
