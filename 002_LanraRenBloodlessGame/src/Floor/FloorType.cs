namespace LanraRen.BloodlessGame.Floor
{
  /// <summary>
  /// Kind of ground under an object. Values are serialized in scenes and assets, so new kinds go
  /// at the end.
  /// </summary>
  public enum FloorType
  {
    Sand,
    Grass,
    HighGrass,
    Stone,
    Wood,
    WoodBridge,
    WaterDeep,
    WaterPuddle
  }
}
