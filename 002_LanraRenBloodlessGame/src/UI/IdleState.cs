/*
 * Idle state of a shown picture. A close input leads to ExitState. Each frame, a pan offset moves
 * toward the pan input at panSpeed per second, easing back to zero on release, and is applied to
 * every element.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.UI
{
    public class IdleState : StoryPictureState
    {
        public override void OnCloseInput()
        {
            ExitTo(new ExitState());
        }

        private Vector2 _panPos = Vector2.zero;
        
        public override void Update()
        {
            var dir = Context.panInput.action.ReadValue<Vector2>();

            _panPos = Vector2.MoveTowards(_panPos, dir, Context.panSpeed * Time.deltaTime);
            
            foreach (var element in Context.Picture.Elements)
            {
                element.SetOffset(_panPos);
            }
        }
    }
}
