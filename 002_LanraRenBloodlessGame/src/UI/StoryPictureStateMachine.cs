/*
 * Story picture state machine; its default state is a fresh EntryState on each read.
 */
using LanraRen.Common.StateMachines;

namespace LanraRen.BloodlessGame.UI
{
    public class StoryPictureStateMachine : StateMachine<StoryPicturePopup, StoryPictureState>
    {
        public override StoryPictureState DefaultState => new EntryState();
    }
    
}
