/*
 * Plays the general ambience loop that is shared through the BloodlessAmbiences singleton, and
 * steers it by setting an FMOD global parameter to the chosen location. OnAwake looks up the
 * parameter's description by name once, and each OnPlay writes the location through that cached
 * id.
 */
using UnityEngine;
using UnityEngine.Serialization;

using FMOD;
using FMOD.Studio;
using Debug = UnityEngine.Debug;
using UnityDebug = UnityEngine.Debug;
using FMODUnity;

namespace LanraRen.BloodlessGame.Audio
{
	public class AmbienceSoundLoopPlayer : UniqueSoundLoopPlayer
	{
		[ParamRef]
		private string parameter = "Location";

		public AmbienceLocation location;

		private PARAMETER_DESCRIPTION parameterDescription;
		private BloodlessAmbiences ambiencesRef;

		public override EventInstance GlobalEventInstance
		{
			get => ambiencesRef.generalAmbience;
			set => ambiencesRef.generalAmbience = value;
		}

		/// <summary>
		/// Each value is sent as its ordinal cast to float (None 0, Forest 1 … Mountain 5), so
		/// reordering or inserting members changes what the FMOD parameter receives.
		/// </summary>
		public enum AmbienceLocation
		{
			None,
			Forest,
			Fishing,
			OldDistrict,
			BambooForest,
			Mountain,
		}

		private RESULT Lookup()
		{
			RESULT result = RuntimeManager.StudioSystem.getParameterDescriptionByName(parameter,out parameterDescription);
			return result;
		}

		protected override void OnAwake()
		{
			ambiencesRef = BloodlessAmbiences.Instance;

			if (string.IsNullOrEmpty(parameterDescription.name))
			{
				Lookup();
			}
			
			base.OnAwake();
		}
		
		protected override void OnPlay()
		{
			TriggerParameters();
		}

		public void TriggerParameters()
		{
			if (!string.IsNullOrEmpty(parameter))
			{
				RESULT findResult = RuntimeManager.StudioSystem.setParameterByID(parameterDescription.id, (float)location);
				
				if (findResult != RESULT.OK)
				{
					UnityDebug.LogError($"[FMOD] StudioGlobalParameterTrigger failed to set parameter {parameter} : result = {findResult}");
				}
			}
		}
	}
}
