/*
 * Continuity action that, depending on mode, plays its FMOD event through the music manager, stops
 * music only if that event is playing, or stops any music.
 */
using FMODUnity;
using LanraRen.BloodlessGame.Audio;
using LanraRen.Common.Dialogue;
using LanraRen.Basics;
using UnityEngine;

namespace LanraRen.BloodlessGame
{

	public class MusicToggleAction : ContinuityActionNode
	{
		[EventRef]
		public string eventId;

		public Mode mode;
		
		protected override void Fire()
		{
			MusicManager manager = MusicManager.Instance;
			switch (mode)
			{
				case Mode.Play:
					manager.PlayMusic(eventId, true);
					break;
				case Mode.StopMyEvent:
					// When a different event is playing, that music keeps playing.
					if (manager.IsPlayedMusic(eventId))
					{
						manager.StopMusic();
					}
					break;
				case Mode.StopAnyEvent:
					manager.StopMusic();
					break;
				default:
					throw new System.ArgumentOutOfRangeException();
			}
		}
		
		public enum Mode
		{
			Play,
			StopMyEvent,
			StopAnyEvent
		}
	}
}
