/*
 * Shows a door as open or closed by switching its open sprites, closed sprites and scene portal
 * objects together. The starting state is applied on Awake and whenever the inspector validates.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame
{
	public class DoorToggle : MonoBehaviour
	{
		public enum State { Open, Close }

		public State startingState;
		public GameObject[] openSprites;
		public GameObject[] closedSprites;
		public ScenePortal[] doorPortals;

		public State state { get; private set; }

		/// <summary>
		/// Runs in the editor when inspector values change, so the scene preview matches
		/// startingState.
		/// </summary>
		private void OnValidate()
		{
			SetState(startingState);
		}

		void Awake()
		{
			SetState(startingState);
		}

		public void Open()
		{
			SetState(State.Open);
		}

		public void Close()
		{
			SetState(State.Close);
		}

		public void SetState(State state)
		{
			this.state = state;
			bool open = state == State.Open;

			// A null entry logs a warning and is skipped, so the remaining objects still update.
			foreach (GameObject openObject in openSprites) 
			{
				if (openObject != null)
				{
					openObject.gameObject.SetActive(open);
				}
				else
				{
					Debug.LogWarning("Broken Reference to a portal object");
				}
			}
			
			foreach (GameObject closedObject in closedSprites) 
			{
				if (closedObject != null)
				{
					closedObject.gameObject.SetActive(!open);
				}
				else
				{
					Debug.LogWarning("Broken Reference to a portal object");
				}
			}

			// Portal objects are active only while the door is open.
			foreach (ScenePortal component in doorPortals)
			{
				if (component != null)
				{
					component.gameObject.SetActive(open);
				}
				else
				{
					Debug.LogWarning("Broken Reference to a portal object");
				}
			}
		}
	}
}
