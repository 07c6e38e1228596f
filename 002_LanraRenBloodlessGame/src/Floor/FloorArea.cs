/*
 * Trigger region that carries a floor type and depth, and tells FloorPlacedObject targets when
 * they enter or leave it. With staticCheckOnly set it sends nothing, and serves only as data for
 * lookups such as FloorPlacedObject's static check.
 */
using LanraRen.Common.Interactables;
using LanraRen.GameStructure;
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.Floor
{
  public class FloorArea : ObjectCheck<FloorPlacedObject>
  {
    [SerializeField]
    private FloorType type = FloorType.Sand;

    [SerializeField]
    private float depth;

    [SerializeField]
    private bool staticCheckOnly;

    public FloorType Type => this.type;

    public float Depth => this.depth;

    public override void OnAwake() {}

    protected override void OnTriggered(FloorPlacedObject target)
    {
      if (this.staticCheckOnly)
        return;
      target.OnEnteredArea(this);
    }

    protected override void OnExit(FloorPlacedObject target)
    {
      if (this.staticCheckOnly)
        return;
      target.OnLeftArea(this);
    }
  }
}
