/*
 * Takes control away while the body inspects, using ResetState as the completion callback.
 */
namespace LanraRen.BloodlessGame.PlayerLogic
{
    public class InspectingState : NoControlStateBase
    {
        protected override void Begin()
        {
            base.Begin();
            Context.Body.inspect.Inspect(ResetState);
        }
    }
}
