/*
 * Opens a story picture. The popup's canvas group fades in from transparent, then all picture
 * elements appear in parallel. Once every element reports back, the state switches to IdleState.
 */
using System.Linq;
using DG.Tweening;
using JammerTools.Commands;
using UnityEngine;

namespace LanraRen.BloodlessGame.UI
{
    public class EntryState : StoryPictureState
    {
        protected override void Begin()
        {
            TweenCommand appearCmd = Command.FromTweenFunction(BuildFadeInTween);
            ParallelCommand showElements = BuildShowElementsCommand();

            Command.Sequence(appearCmd, showElements).Run(OnAppearComplete);
        }

        private Tween BuildFadeInTween()
        {
            // From(0f, true, false) sets alpha to 0 at once as an absolute value, so the fade
            // always starts fully transparent.
            return Context.canvasGroup.DOFade(1f, 0.5f)
                .From(0f, true, false);
        }

        private ParallelCommand BuildShowElementsCommand()
        {
            // Each element's Appear receives a completion callback, so the parallel command
            // finishes only when the slowest element is done.
            var cmds = Context.Picture.Elements.Select(e => Command.FromActionWithCallback(e.Appear)).ToArray<Command>();
            return Command.Parallel(cmds);
        }

        private void OnAppearComplete()
        {
            ExitTo(new IdleState());
        }
    }
}
