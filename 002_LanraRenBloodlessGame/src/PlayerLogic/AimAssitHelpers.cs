/*
 * Turns the player's stick direction into an aim direction that snaps toward the nearest enemy
 * within the configured angle and distance. CalculateAimAssistedDirection picks the base
 * direction, TryToAimFor filters and ranks the enemies from the body's enemy checker, and the
 * private extension helpers measure each enemy from the player's body position.
 */
using System;
using System.Linq;
using LanraRen.BloodlessGame.EnemyLogic;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	public static class AimAssitHelpers
	{
		public enum NeutralBehaviour
		{
			StayNeutral,
			UseFacingDirection
		}

		public static Vector2 CalculateAimAssistedDirection(this ActionContext c, NeutralBehaviour neutralBehaviour = NeutralBehaviour.StayNeutral)
		{
			// Any nonzero stick input is used as the aim base. With zero input the neutral
			// behaviour decides, and StayNeutral returns the zero vector unchanged.
			if (c.directionInput.magnitude != 0)
			{
				return TryToAimFor(c,	c.directionInput);
			}

			switch (neutralBehaviour)
			{
				case NeutralBehaviour.StayNeutral:
					return c.directionInput;
				case NeutralBehaviour.UseFacingDirection:
					return TryToAimFor(c, c.player.Body.LookVector);
				default:
					throw new ArgumentOutOfRangeException();
			}
			
		}

		/// <summary>
		/// Picks the nearest enemy in touch within the configured angle and distance of the input;
		/// with none, it falls back to the given input.
		/// </summary>
		private static Vector2 TryToAimFor(ActionContext c, Vector2 input)
		{
			var validTargets = c.player.Body.enemyChecker.InTouch.Where(e => c.CheckIfValid(e, input));
			if (validTargets.Any())
			{
				var closestTarget = validTargets.OrderBy(e => c.AimScore(e)).First();
				return c.VectorTo(closestTarget).normalized;
			}

			// The fallback is returned as given, so unlike the snapped result it is not
			// normalized.
			return input;	
		}

		private static bool CheckIfValid(this ActionContext c, Enemy e, Vector2 input)
		{
			var vectorTo = c.VectorTo(e);
			var angle = Vector2.Angle(vectorTo, input);
			// Both limits are strict. For example, an enemy at offset (3,4) against input (1,0) is
			// about 53.1 degrees off and 5 units away, so it needs a max angle above 53.1 and a
			// max distance above 5.
			return angle < c.player.Configs.aimAssistMaxAngle && vectorTo.magnitude < c.player.Configs.aimAssistMaxDistance;
		}
		private static float AimScore(this ActionContext c, Enemy e)
		{
			var vectorTo = c.VectorTo(e);
			return vectorTo.magnitude;
		}

		private static Vector2 VectorTo(this ActionContext c, Enemy e)
		{
			return e.transform.position - c.player.Body.transform.position;
		}
		
		
	}
}
