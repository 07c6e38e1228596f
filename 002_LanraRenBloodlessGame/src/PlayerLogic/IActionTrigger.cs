namespace LanraRen.BloodlessGame.PlayerLogic
{
    /// <summary>
    /// What starts an action node: Check matches the context's event, OnTriggered consumes it
    /// once the action is taken.
    /// </summary>
    public interface IActionTrigger
    {
        bool Check(ActionContext context);
        void OnTriggered(ActionContext context);
    }
}
