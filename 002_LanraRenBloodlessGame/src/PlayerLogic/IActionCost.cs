namespace LanraRen.BloodlessGame.PlayerLogic
{
    /// <summary>
    /// Resource an action spends: CanCollect tells whether it is available, Collect spends it
    /// when the action is taken.
    /// </summary>
    public interface IActionCost
    {
        bool CanCollect(ActionContext context);
        void Collect(ActionContext context);
    }
}
