/*
 * Tests the Yarn dialogue view DialogueBox together with DialogueManager. Box builds the box
 * inactive, wires every child reference and a default preset, then activates it so the box wakes
 * with them; Character gives a scene object a NullNPC beside its DialogueCharacter, which the box
 * is expected to find by the name before the colon in a line. The tests drive lines, options, chat
 * events, pausing and an empty line through the view methods a Yarn runner would call.
 */
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Common.Dialogue;
using LanraRen.Common.Utils;
using LanraRen.TimeManipulation;
using Febucci.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Yarn.Unity;

namespace LanraRen.Tests.Common
{
    public class DialogueTests : EngineTest
    {
        static T Child<T>(GameObject parent, string name) where T : Component
        {
            var child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent.transform, false);
            // GetComponent comes first because the new object already has its RectTransform, so
            // Child<RectTransform> returns that one instead of adding another.
            return child.GetComponent<T>() ?? child.AddComponent<T>();
        }

        // The scene's dialogue box, as its scene file holds it.
        static DialogueBox Box()
        {
            var go = new GameObject("DialogueBox", typeof(RectTransform));
            go.SetActive(false);
            go.AddComponent<ContentSizeFitter>();
            var box = go.AddComponent<DialogueBox>();
            go.AddComponent<TextBoxFlipper>();
            box.follow = go.AddComponent<UIFollowObject>();
            box.layoutGroup = go.AddComponent<HorizontalLayoutGroup>();
            box.mask = Child<Image>(go, "Mask");
            box.boxImg = Child<Image>(go, "Box");
            box.characterLabelGroup = Child<RectTransform>(go, "LabelGroup");
            box.characterLabel = Child<TextMeshProUGUI>(box.characterLabelGroup.gameObject, "Label");
            box.innerBoxRect = Child<RectTransform>(go, "Inner");
            box.textLayoutGroup = Child<VerticalLayoutGroup>(go, "Text");
            box.pin = Child<RectTransform>(go, "Pin");
            box.charTypewriter = Child<TypewriterByCharacter>(go, "ByChar");
            box.wordTypewriter = Child<TypewriterByWord>(go, "ByWord");
            box.defaultPreset = ScriptableObject.CreateInstance<DialogueBoxPreset>();
            go.SetActive(true);
            return box;
        }

        static DialogueCharacter Character(string id)
        {
            var go = new GameObject(id);
            go.AddComponent<NullNPC>();
            return go.AddComponent<DialogueCharacter>();
        }

        [Fact]
        public void C7_LineOpensBoxAtSpeaker_AdvanceFinishesIt_OptionsReturnChoice_ChatEventsFire()
        {
            var yuki = Character("Yuki");
            var box = Box();
            var manager = DialogueManager.Instance;
            // One step lets the manager and the box finish waking before the first line.
            Engine.Step();

            box.SetToChatMode();
            var lineDone = false;
            box.RunLine(new LocalizedLine { RawText = "Yuki: hi" }, () => lineDone = true);
            // After 1.5 s the line is expected fully typed with the speaker's name removed from
            // the text, and the box at full height.
            Run(1.5f);
            Assert.Same(yuki, box.ActiveCharacter);
            Assert.Same(yuki.Mouth, box.follow.target);
            Assert.Equal("hi", box.charTypewriter.TextAnimator.textFull);
            Assert.Equal(1f, box.transform.localScale.y);
            // Advancing on a finished line completes it and calls the line's callback.
            box.UserRequestedViewAdvancement();
            Assert.True(lineDone);

            var chosen = -1;
            box.RunOptions(new[] { new DialogueOption { DialogueOptionID = 0 }, new DialogueOption { DialogueOptionID = 1 } }, i => chosen = i);
            var popup = Object.FindObjectOfType<DialogueOptionsPopup>();
            // optionsParent holds one child beyond the two options; the test clicks the child at
            // index 2 and expects ID 1, the second option.
            Assert.Equal(2, popup.optionsParent.childCount - 1);
            popup.optionsParent.GetChild(2).GetComponent<Button>().onClick.Invoke();
            Assert.Equal(1, chosen);

            bool started = false, finished = false, called = false;
            manager.ChatStarted += () => started = true;
            manager.ChatFinished += () => finished = true;
            manager.StartChat("yuki_intro", () => called = true);
            // StartChat raises ChatStarted and locks the player at once; the chat ends only after
            // a step, when ChatFinished and the callback run, the node counts as visited and the
            // lock is lifted.
            Assert.True(started && manager.PlayerLocked);
            Engine.Step();
            Assert.True(finished && called);
            Assert.True(manager.WasNodeVisited("yuki_intro"));
            Assert.False(manager.PlayerLocked);
        }
    

        [Fact]
        public void NameWithSpaceIsNoSpeaker_AdvanceIgnoredWhilePaused_EmptyLineFinishesAtOnce()
        {
            var yuki = Character("Yuki");
            var box = Box();
            Engine.Step();
            box.SetToChatMode();
            var done = 0;
            box.RunLine(new LocalizedLine { RawText = "Yuki: hi" }, () => done++);
            Run(1.5f);
            box.UserRequestedViewAdvancement();

            box.RunLine(new LocalizedLine { RawText = "Old man: hey" }, () => done++);
            Run(0.5f);
            // "Old man" holds a space, so it is not taken as a speaker: the full text is typed and
            // the previous speaker stays active.
            Assert.Equal("Old man: hey", box.charTypewriter.TextAnimator.textFull);
            Assert.Same(yuki, box.ActiveCharacter);
            PauseController.Instance.AddPause();
            // While a pause is held, advancement is ignored and the line's callback does not run.
            box.UserRequestedViewAdvancement();
            Assert.Equal(1, done);
            PauseController.Instance.RemovePause();
            box.UserRequestedViewAdvancement();
            Assert.Equal(2, done);

            box.RunLine(new LocalizedLine { RawText = "Yuki:" }, () => done++);
            Run(0.5f);
            // A line with nothing after the colon finishes by itself, without any advancement.
            Assert.Equal(3, done);
        }
    }
}
