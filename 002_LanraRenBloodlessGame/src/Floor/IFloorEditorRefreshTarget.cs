namespace LanraRen.BloodlessGame.Floor
{
  /// <summary>
  /// A child of a FloorPlacedObject that updates itself when the object's floor area is worked out
  /// again in the editor.
  /// </summary>
  public interface IFloorEditorRefreshTarget
  {
    void OnEditorRefresh(FloorArea area);
  }
}
