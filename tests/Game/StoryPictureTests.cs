/*
 * Tests the story picture popup opened by the "show-interstitial" dialogue command. The popup
 * fades in, the navigate stick pans its layers, and submit fades it out before the dialogue
 * callback runs. LayerX reads each layer's anchored x position. The second test checks that an
 * unknown picture lets the dialogue go on at once, and that submit is ignored until the picture
 * has fully appeared.
 */
using System.Linq;
using LanraRen.Basics;
using LanraRen.BloodlessGame.UI;
using LanraRen.Common.Dialogue;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using static LanraRen.Tests.Game.GameRig;

namespace LanraRen.Tests.Game
{
    public class StoryPictureTests : EngineTest
    {
        static StoryPicturePopup Popup => Object.FindObjectOfType<StoryPicturePopup>();
        /// <summary>
        /// The anchored x position of each picture layer, in the order the picture holds them.
        /// </summary>
        static float[] LayerX => Popup.Picture.Elements.Select(e => ((RectTransform)e.transform).anchoredPosition.x).ToArray();

        [Fact]
        public void G13_PopupFadesIn_StickPansLayers_CloseFadesOutAndDialogueResumes()
        {
            IngameScene();
            var resumed = false;
            MonoSingleton<DialogueManager>.Instance.Runner.RunCommand("show-interstitial village", () => resumed = true);
            Run(0.25f);
            // A quarter second in, the fade is expected to be partway, neither 0 nor 1.
            Assert.InRange(Popup.canvasGroup.alpha, 0.1f, 0.9f);
            Run(2f);
            Assert.Equal(1f, Popup.canvasGroup.alpha);
            Assert.Equal(new[] { 0f, 0f }, LayerX);

            var stick = Resources.Load<InputActionReference>("Input/Actions/UINavigate").action;
            stick.SetValue(new Vector2(1, 0));
            Run(1f);
            stick.SetValue(Vector2.zero);
            // One second of full-right stick moves the first layer 12.5 and the second 25, so the
            // second layer pans twice as far.
            Assert.Equal(12.5f, LayerX[0], 0);
            Assert.Equal(25f, LayerX[1], 0);

            Press("Input/Actions/UISubmit");
            // The dialogue callback waits for the fade-out; it runs only after the one-second run
            // that follows.
            Assert.False(resumed);
            Run(1f);
            Assert.Null(Popup);
            Assert.True(resumed);
        }
    
        [Fact]
        public void CloseIsIgnoredUntilThePictureHasAppeared_AnUnknownPictureLetsTheDialogueGoOn()
        {
            IngameScene();
            var resumed = false;
            MonoSingleton<DialogueManager>.Instance.Runner.RunCommand("show-interstitial nowhere", () => resumed = true);
            Run(0.1f);
            // An unknown picture name calls the callback at once and opens no popup.
            Assert.True(resumed);
            Assert.Null(Popup);
            MonoSingleton<DialogueManager>.Instance.Runner.RunCommand("show-interstitial village");
            Run(0.5f);
            // Submit half a second in is ignored, so after 3 more seconds the popup is still there
            // and fully shown.
            Press("Input/Actions/UISubmit");
            Run(3f);
            Assert.NotNull(Popup);
            Assert.Equal(1f, Popup.canvasGroup.alpha);
        }
    }
}
