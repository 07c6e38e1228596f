namespace LanraRen.BloodlessGame.PlayerLogic
{
    /// <summary>
    /// How a command was given: a press, a press after the pause window that follows an action
    /// keyframe, a button still held, or a release.
    /// </summary>
    public enum InputMode
    {
        Press,
        WaitAndPress,
        Hold,
        Release,
    }
}
