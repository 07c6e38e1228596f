/*
 * Debug component that, every frame, reads each parameter of the target emitter's FMOD event
 * instance by name. It stores each value in the parameters dictionary along with the playback
 * state, and logs them all as name=value lines.
 */
using System.Collections.Generic;

using FMOD.Studio;
using FMODUnity;

using UnityEngine;
using Debug = UnityEngine.Debug;

namespace LanraRen.BloodlessGame
{
	public class FMODEmitterDebug : MonoBehaviour
	{
		[System.Serializable]
		public struct FMODParameter {
			public string name;
			public float value; 
		}
		
		public StudioEventEmitter target;
		/// <summary>
		/// Entries are overwritten by name but never removed, so a parameter seen once stays
		/// listed.
		/// </summary>
		public Dictionary<string, float> parameters = new Dictionary<string, float>();
		public PLAYBACK_STATE playbackState;

		void Update () {
			var instance = target.EventInstance;
			
			instance.getDescription(out EventDescription eventDescription);

			int parameterCount = 0;
			eventDescription.getParameterDescriptionCount(out parameterCount);

			for (int i = 0; i < parameterCount; i++)
			{
				eventDescription.getParameterDescriptionByIndex(i, out PARAMETER_DESCRIPTION parameterDescription);

				string name = (string) parameterDescription.name;
				instance.getParameterByName(name, out float value);

				instance.getPlaybackState(out playbackState);
				parameters[name] = value;
			}
			
			prettyPrint();
		}

		void prettyPrint() {
			string output = $"playback={playbackState}\n";
			foreach (string name in parameters.Keys) {
				output += $"{name}={parameters[name]}\n";
			}
			Debug.Log(output);
		}
	}
}
