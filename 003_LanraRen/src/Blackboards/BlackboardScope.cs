namespace LanraRen.Blackboards
{
    /// <summary>
    /// Lifetime or reach of values stored on a blackboard.
    /// </summary>
    public enum BlackboardScope
    {
        Scene,
        Ephemeral,
        Game,
        System,
        // Other names the game code uses
        Global = Game,
        Local = Ephemeral,
        Current = Game,
    }
}
