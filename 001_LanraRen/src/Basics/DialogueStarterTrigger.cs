namespace LanraRen.Basics
{
    using LanraRen.Common.Dialogue;
    using UnityEngine;
    using UnityEngine.Events;

    /// <summary>
    /// Starts a chat at its node and raises DialogueFinished when that chat ends. Kept in Basics so
    /// that the dialogue graphs and the game's triggers both see it.
    /// </summary>
    public class DialogueStarterTrigger : MonoBehaviour
    {
        public string node;
        public UnityEvent DialogueFinished = new UnityEvent();

        public void Fire()
        {
            MonoSingleton<DialogueManager>.Instance.StartChat(node, DialogueFinished.Invoke);
        }
    }
}
