// Plain stand-in of the Yarn Spinner library (Yarn.Unity, Yarn.Markup): dialogue views, lines and options as the views receive them.
using System;
using UnityEngine;
using Yarn.Markup;

namespace Yarn.Markup
{
    public struct MarkupParseResult
    {
        public string Text;
        public MarkupParseResult(string text) { Text = text; }
    }
}

namespace Yarn.Unity
{
    public abstract class DialogueViewBase : MonoBehaviour
    {
        // Set by the runner for its views: interrupts the current line on every view.
        public Action requestInterrupt;

        public virtual void DialogueStarted() { }
        public virtual void RunLine(LocalizedLine dialogueLine, Action onDialogueLineFinished) => onDialogueLineFinished?.Invoke();
        public virtual void InterruptLine(LocalizedLine dialogueLine, Action onDialogueLineFinished) => onDialogueLineFinished?.Invoke();
        public virtual void DismissLine(Action onDismissalComplete) => onDismissalComplete?.Invoke();
        public virtual void RunOptions(DialogueOption[] dialogueOptions, Action<int> onOptionSelected) { }
        public virtual void DialogueComplete() { }
        public virtual void UserRequestedViewAdvancement() { }
    }

    // A line as a view gets it. Text falls back to RawText when not set. The character name is the text before the
    // first ':' (as Yarn's implicit character attribute); TextWithoutCharacterName is the rest, leading spaces dropped.
    public class LocalizedLine
    {
        MarkupParseResult text;

        public string RawText { get; set; }

        public MarkupParseResult Text
        {
            get => text.Text == null && RawText != null ? new MarkupParseResult(RawText) : text;
            set => text = value;
        }

        public string CharacterName
        {
            get
            {
                string t = Text.Text;
                int colon = t?.IndexOf(':') ?? -1;
                return colon < 0 ? null : t.Substring(0, colon).Trim();
            }
        }

        public MarkupParseResult TextWithoutCharacterName
        {
            get
            {
                string t = Text.Text;
                int colon = t?.IndexOf(':') ?? -1;
                return colon < 0 ? Text : new MarkupParseResult(t.Substring(colon + 1).TrimStart());
            }
        }
    }

    public class DialogueOption
    {
        public int DialogueOptionID { get; set; }
        public LocalizedLine Line { get; set; }
        public bool IsAvailable { get; set; } = true;
    }
}
