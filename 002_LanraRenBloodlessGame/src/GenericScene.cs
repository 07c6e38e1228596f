/*
 * Raises FadeoutFinishedEvent once the scene is visible: after the fade overlay hides if it is
 * shown, otherwise one frame after Start.
 */
using UnityEngine.Events;

namespace LanraRen.BloodlessGame
{
    public class GenericScene : GameStructure.MonoScene
    {
        public UnityEvent FadeoutFinishedEvent;

        protected override void OnInitialize()
        {
        }

        private void Start()
        {
            if (UI.FadeOutOverlay.Instance.IsShown)
            {
                UI.FadeOutOverlay.Instance.FadeHide(OnFadeoutOver);
            }
            else
            {
                // The one-frame delay puts the event after the Start of other objects in the
                // scene.
                JammerTools.Common.Wait.OneFrameThenDo(() => OnFadeoutOver());
            }
        }

        private void OnFadeoutOver()
        {
            FadeoutFinishedEvent.Invoke();
        }
    }
}
