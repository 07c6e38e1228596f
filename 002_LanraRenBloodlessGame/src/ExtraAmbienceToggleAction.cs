/*
 * Continuity action that finds the current scene's ExtraAmbienceTrigger and fires it with the
 * configured action when this node fires.
 */
using LanraRen.BloodlessGame.Audio;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Common.Dialogue;
using LanraRen.Common.Interactables;
using LanraRen.GameStructure;
using LanraRen.Basics;
using UnityEngine;
using Yarn.Unity;

namespace LanraRen.BloodlessGame
{
	public class ExtraAmbienceToggleAction : ContinuityActionNode
	{
		public ExtraAmbienceTrigger.Action action;

		protected override void Fire()
		{
			MonoScene.Current.GetSceneComponent<ExtraAmbienceTrigger>().Fire(action);
		}
	}
}
