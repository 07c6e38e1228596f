/*
 * Stands in for the player's IdTriggerContext: each read of Owner fetches the current scene's
 * player and returns the context on its GameObject.
 */
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Common.IdTriggers;
using LanraRen.Common.Interactables;
using LanraRen.GameStructure;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
	public class PlayerTriggerContextProxy : MonoBehaviour, IProxyFor<IdTriggerContext>
	{
		public IdTriggerContext Owner
		{
			get
			{
				return MonoScene.Current.GetSceneComponent<PlayerCharacter>().GetComponent<IdTriggerContext>();
			}
		}
	}
}
