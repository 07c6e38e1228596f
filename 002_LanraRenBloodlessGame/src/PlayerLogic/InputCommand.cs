namespace LanraRen.BloodlessGame.PlayerLogic
{
    /// <summary>
    /// Game command of an in-game input action, as buffered by BufferedInputRunner.
    /// </summary>
    public enum InputCommand
    {
        Attack,
        Dash,
        Sprint,
        Item,
        Special,
        Special_Down,
        Special_Up,
        Item_Down,
        Item_Up,
        Inspect,
    }
}
