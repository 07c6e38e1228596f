namespace LanraRen.BloodlessGame.Wildlife
{
  /// <summary>
  /// Empty marker types; they only give the wildlife graph ports a type to connect by.
  /// </summary>
  public static class WildlifeGraphConnections
  {
    [System.Serializable]
    public class Action { }
  }
}
