/*
 * Whenever inspector values change, sizes a box NavMeshObstacle2D to the span between an edge
 * collider's first two points.
 */
using LanraRen.BloodlessGame;
using UnityEngine;
using UnityEngine.AI;

namespace LanraRen.BloodlessGame.Content
{
	public class EncounterBoxNavObstacle : MonoBehaviour
	{
		public EdgeCollider2D col;
		public NavMeshObstacle2D obstacle2D;

		void OnValidate()
		{
			if (col == null || obstacle2D == null)
				return;

			Refresh();
		}

		void Refresh()
		{
			obstacle2D.shape = NavMeshObstacleShape.Box;

			var points = col.points;
			var diff = points[0] - points[1];
			// The radius pads both sides: points (0,0) and (3,-2) with radius 0.5 give size (4,3).
			obstacle2D.size = new Vector2(Mathf.Abs(diff.x), Mathf.Abs(diff.y)) + Vector2.one * col.edgeRadius * 2f;

			obstacle2D.navObstacleChanged = true;
		}
	}
}
