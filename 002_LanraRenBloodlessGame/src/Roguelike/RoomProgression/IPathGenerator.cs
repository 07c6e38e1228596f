namespace LanraRen.BloodlessGame.Roguelike.RoomProgression
{
    /// <summary>
    /// Builds the floors of a run, each with its room options.
    /// </summary>
    public interface IPathGenerator
    {
        PathFloor[] GetPath(RoguelikeProgressionStatus context);
    }
}
