/*
 * Provides two patrol spot types. PatrolSpot is a scene component that fixes its position on Awake
 * and falls back to the live transform before that. SimplePatrolSpot is a plain holder of a
 * position and pause time, used when no pattern exists.
 */
using LanraRen.BloodlessGame.EnemyLogic;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
	public class PatrolSpot : MonoBehaviour, IPatrolSpot
	{
		public float pauseTime;
		private Vector3? startPosition;
		public Vector3 PatrolPosition => startPosition ?? transform.position;
		float IPatrolSpot.PauseTime => pauseTime;

		public void Awake()
		{
			startPosition = transform.position;
		}
	}

	public class SimplePatrolSpot : IPatrolSpot
	{
		public Vector3 PatrolPosition { get; private set; }
		public float PauseTime { get; private set; }
		public SimplePatrolSpot(Vector3 patrolPosition, float pauseTime = 0)
		{
			PatrolPosition = patrolPosition;
			PauseTime = pauseTime;
		}
	}
}
