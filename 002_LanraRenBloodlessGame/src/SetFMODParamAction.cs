/*
 * Continuity action that sets a global FMOD Studio parameter, chosen by name, to a fixed value
 * when fired.
 */
using FMODUnity;
using LanraRen.Basics;
using LanraRen.Common.Dialogue;
using LanraRen.Common.Interactables;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
	public class SetFMODParamAction : ContinuityActionNode
	{
		[ParamRef]
		public string param;
		public float value;
		
		protected override void Fire()
		{
			RuntimeManager.StudioSystem.setParameterByName(param, value);
		}
	}
}
