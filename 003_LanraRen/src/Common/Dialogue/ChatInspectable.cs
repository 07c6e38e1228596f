using System;
using LanraRen.Basics;
using LanraRen.Common.ObjectInspection;

namespace LanraRen.Common.Dialogue
{
    /// <summary>
    /// Chat prompt: inspecting it starts the chat at its node, and the inspection ends when the
    /// chat does. A character keeps the one among its children as its chat prompt.
    /// </summary>
    public class ChatInspectable : MonoInspectableBase
    {
        public string node;

        /// <summary>
        /// No chat is offered without a node, nor while another dialogue is running.
        /// </summary>
        public override bool CanBeInspected => !string.IsNullOrEmpty(node) && !MonoSingleton<DialogueManager>.Instance.IsDialogueRunning;

        protected override void OnInspect(Action finished)
        {
            MonoSingleton<DialogueManager>.Instance.StartChat(node, finished);
        }
    }
}
