/*
 * Tracks which FloorArea an object stands on and raises events when the area or its floor type
 * changes. Areas are kept newest-first: entering pushes an area to the front, leaving removes it,
 * and the front entry is the current area. defaultType is used when the list is empty. In
 * DynamicCollision mode FloorArea triggers drive this; in StaticCheck mode the area is found in
 * the editor by an overlap test and entered in Start.
 */
using System.Collections.Generic;
using System.Linq;
using LanraRen.Basics.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame.Floor
{
  public class FloorPlacedObject : MonoBehaviour
  {
    [SerializeField]
    private FloorType defaultType = FloorType.Sand;

    public bool performCheckOnValidate = true;

    public Mode mode;

    [SerializeField]
    private FloorArea staticSavedArea;

    TrackedVariable<FloorType> currentAreaTypeVar;
    TrackedVariable<FloorArea> currentAreaVar;

    private List<FloorArea> areas = new List<FloorArea>();

    private float depth;

    /// <summary>
    /// Null when the list is empty.
    /// </summary>
    public FloorArea CurrentArea => areas.FirstOrDefault();
    private float Depth => this.CurrentArea.Depth;

    public event System.Action<FloorType, FloorType> CurrentTypeChanged;

    public event System.Action<FloorArea, FloorArea> CurrentAreaChanged;

    public FloorType CurrentType => this.CurrentArea?.Type ?? this.defaultType;

    public FloorArea StaticFloorArea => this.staticSavedArea;

    private void Awake()
    {
      currentAreaTypeVar = new TrackedVariable<FloorType>(defaultType, RefreshAreaType);
      currentAreaVar = new TrackedVariable<FloorArea>(null, RefreshArea);
    }

    private void Start()
    {
      if (this.mode != Mode.StaticCheck)
        return;
      this.OnEnteredArea(this.staticSavedArea);
    }

    private void OnValidate()
    {
      // Editor-only refresh for StaticCheck objects; it is skipped when the object's scene has no
      // root objects.
      if (!this.performCheckOnValidate || this.mode != Mode.StaticCheck || this.gameObject.scene.rootCount == 0)
        return;
      PerformStaticCheck();
    }

    private void PerformStaticCheck()
    {
      var contactFilter2D = new ContactFilter2D();
      var foundAreas = new List<Collider2D>();
      contactFilter2D.useTriggers = true;
      // Trigger colliders count here. The first overlapping collider that carries a FloorArea is
      // saved, and when nothing overlaps, the saved area is left as it was.
      if (Physics2D.OverlapPoint(this.transform.position, contactFilter2D, foundAreas) > 0)
      {
        var floorArea = foundAreas.Select(c => c.GetComponent<FloorArea>()).FirstOrDefault(f => f != null);
        this.staticSavedArea = floorArea;
      }
      this.GetComponentInChildren<IFloorEditorRefreshTarget>()?.OnEditorRefresh(this.staticSavedArea);
    }

    private void RefreshArea(FloorArea previousValue, FloorArea newValue) {
      CurrentAreaChanged?.Invoke(previousValue, newValue);
      OnAreaChanged(previousValue, newValue);
    }

    private void RefreshAreaType(FloorType previousValue, FloorType newValue) {
      CurrentTypeChanged?.Invoke(previousValue, newValue);
      OnAreaTypeChanged(previousValue, newValue);
    }

    protected virtual void OnAreaTypeChanged(FloorType previousValue, FloorType newValue)
    {}

    protected virtual void OnAreaChanged(FloorArea previousValue, FloorArea newValue)
    {}
    
    public void OnEnteredArea(FloorArea floorArea)
    {
      // Overlapping areas resolve to the one entered last. Enter Sand then Water and the list is
      // [Water, Sand]; leaving Water brings Sand back, while leaving Sand first keeps Water. An
      // area entered twice is listed twice, and Remove drops one copy.
      this.areas.Insert(0, floorArea);
      this.currentAreaVar.Value = floorArea;
      this.currentAreaTypeVar.Value = this.CurrentType;
    }

    public void OnLeftArea(FloorArea area)
    {
      this.areas.Remove(area);
      this.currentAreaVar.Value = this.CurrentArea;
      this.currentAreaTypeVar.Value = this.CurrentType;
    }

    public enum Mode
    {
      DynamicCollision,
      StaticCheck,
    }
  }
}
