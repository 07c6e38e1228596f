namespace LanraRen.BloodlessGame.PlayerLogic
{
    /// <summary>
    /// Kind of an action node, used by action states to filter which actions may start or cancel
    /// them. System is the neutral kind.
    /// </summary>
    public enum ActionType
    {
        System,
        Dash,
        KiAttack,
        Special,
    }
}
