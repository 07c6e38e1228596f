/*
 * Portal transition that ignores the portal and the player and hands the callback to
 * RoguelikeRunner's next-level step.
 */
using System;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
	public class RoguelikeTransitionBehaviour : IPortalTransitionBehaviour
	{
		public void PerformTransition(ScenePortal portal, PlayerCharacter player, Action callback)
		{
            RoguelikeRunner.Instance.GoToNextLevel(callback);
		}
	}
}
