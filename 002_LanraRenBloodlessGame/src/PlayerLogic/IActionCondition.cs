namespace LanraRen.BloodlessGame.PlayerLogic
{
    /// <summary>
    /// Requirement of an action node; OnActionTriggered runs when the action is taken, for
    /// conditions with a side effect (e.g. counting uses).
    /// </summary>
    public interface IActionCondition
    {
        bool Check(ActionContext context);
        void OnActionTriggered(ActionContext context);
    }
}
