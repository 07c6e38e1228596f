namespace LanraRen.BloodlessGame.Input
{
    /// <summary>
    /// The kind of device the player is using; BloodlessInputConfigs.idsTable maps each Input System
    /// control scheme name to one of these.
    /// </summary>
    public enum ControlSchemeId
    {
        Keyboard,
        Gamepad,
    }
}
