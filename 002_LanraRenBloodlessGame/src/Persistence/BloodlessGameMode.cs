namespace LanraRen.BloodlessGame.Persistence
{
    /// <summary>
    /// Each mode keeps its own slot list and slot files.
    /// </summary>
    public enum BloodlessGameMode
    {
        Regular,
        Roguelike,
    }
}
