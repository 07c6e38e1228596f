/*
 * Handles the player body's facing and animation hooks. It mirrors the body transform on x to
 * match the look direction, forwards animation events to the Triggers UnityEvents, looks up named
 * pivots, and supplies the wind vector to the mover unless wind is disabled.
 */
using DG.Tweening;
using FMODUnity;
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.BloodlessGame.UI;
using LanraRen.Common.Dialogue;
using LanraRen.Common.Floors2D;
using LanraRen.Common.IdTriggers;
using LanraRen.Common.Movement;
using LanraRen.Common.ObjectInspection;
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	public partial class PlayerBody:IMovingChar
	{
		Rigidbody2D IMovingChar.Rigidbody => rb;

		public bool IsBodyFlipped { get; private set; } = false;
		
		public void UpdateBodyFlip()
		{
			// A zero x keeps the previous facing, so looking straight up or down doesn't flip the
			// body.
			if (LookVector.x == 0)
				return;
			var scale = bodyFlip.localScale;
			IsBodyFlipped = LookVector.x < 0;
			scale.x = IsBodyFlipped ? -1 : 1;
			bodyFlip.localScale = scale;
		}
		
		public void TestDashHitKeyframe()
		{
			triggers.DashHitKeyframe.Invoke();
		}
		
		public void OnWalkStep()
		{
			triggers.WalkStep.Invoke();
		}
		
		public Transform GetPivot(string id)
		{
			return pivots[id];
		}

		Vector2 IMovingChar.GetWindVector()
		{
			if (DisableWind)
				return Vector2.zero;
			return windCheck.GetWindVector();
		}
	}
}
