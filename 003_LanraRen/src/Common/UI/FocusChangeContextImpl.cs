/*
 * Carries the direction and the previous and next targets of one focus change; GoingDown is simply
 * not GoingUp.
 */
namespace LanraRen.Common.UI
{
    public class FocusChangeContextImpl
    {
        public bool GoingUp { get; set; }
        public bool GoingDown => !GoingUp;
        
        public FocusTarget From { get; set; }
        public FocusTarget To { get; set; }
    }
}
