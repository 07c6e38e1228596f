/*
 * Continuity action that applies its player override preset to the current scene's player
 * controller when fired. A player must be present in the scene.
 */
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Common.Dialogue;
using LanraRen.Common.Interactables;
using LanraRen.GameStructure;
using UnityEngine;
using Yarn.Unity;

namespace LanraRen.BloodlessGame
{
	public class PlayerPresetOverrideNode : ContinuityActionNode
	{
		public PlayerOverridePreset preset;
		
		protected override void Fire()
		{
			MonoScene.Current.GetSceneComponent<PlayerCharacter>().impl.ApplyOverridePreset(preset);
		}
	}
}
