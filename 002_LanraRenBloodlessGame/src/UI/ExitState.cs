/*
 * Fades the popup's canvas group to transparent over half a second, then closes the popup.
 */
using DG.Tweening;

namespace LanraRen.BloodlessGame.UI
{
    public class ExitState : StoryPictureState
    {
        protected override void Begin()
        {
            Context.canvasGroup.DOFade(0f, 0.5f).OnComplete(Context.Close);
        }
    }
}
