/*
 * Mirrors the dialogue manager's chat state into UnityEvents. It subscribes to chat start and
 * finish, fires once on Start with the current state, and unsubscribes on destroy. Also declares a
 * serializable bool UnityEvent used by other triggers.
 */
using System;
using LanraRen.Common.Dialogue;
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame
{
	public class DialogueActiveTrigger : MonoBehaviour
	{
		public UnityEvent DialogueStarted;
		public UnityEvent DialogueFinished;
		public BoolEvent OnChange;

		public bool mustLockPlayer;
		DialogueManager dialogue;

		void Start()
		{
			dialogue = DialogueManager.Instance;

			dialogue.ChatStarted += OnChatStarted;
			dialogue.ChatFinished += OnChatFinished;
			
			OnChatStateChanged(dialogue.IsDialogueRunning);
		}

		private void OnChatFinished()
		{
			OnChatStateChanged(false);
		}

		private void OnChatStarted()
		{
			OnChatStateChanged(true);
		}

		void OnChatStateChanged(bool hasChat)
		{
			// With mustLockPlayer set, a chat start while the player is unlocked fires nothing;
			// finish always fires.
			if (hasChat && !dialogue.PlayerLocked && mustLockPlayer)
			{
				return;
			}

			if (hasChat)
			{
				DialogueStarted?.Invoke();
			}
			else
			{
				DialogueFinished?.Invoke();
			}

			OnChange?.Invoke(hasChat);
		}

		private void OnDestroy()
		{
			if (dialogue != null)
			{
				dialogue.ChatStarted -= OnChatStarted;
				dialogue.ChatFinished -= OnChatFinished;
			}
		}
	}

	[Serializable]
	public class BoolEvent : UnityEvent<bool>
	{
	}
}
