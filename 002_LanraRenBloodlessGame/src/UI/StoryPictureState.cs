/*
 * Base for story picture states, whose close-input and per-frame hooks do nothing unless
 * overridden.
 */
using LanraRen.Common.StateMachines;

namespace LanraRen.BloodlessGame.UI
{
    public class StoryPictureState : State<StoryPicturePopup, StoryPictureState>
    {
        public virtual void OnCloseInput()
        {
            
        }

        public virtual void Update()
        {
            
        }
    }
}
