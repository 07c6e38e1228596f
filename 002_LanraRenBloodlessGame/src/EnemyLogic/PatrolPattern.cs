/*
 * Holds an ordered list of patrol spots and draws them as a closed green loop in the Scene view.
 * CreateSpot adds a new child spot at the pattern's position, and EnemyImpl copies the list into
 * its patrol points.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
	public class PatrolPattern : MonoBehaviour
	{
		public List<PatrolSpot> spots = new List<PatrolSpot>();

		private void OnDrawGizmos()
		{
			Gizmos.color = Color.green;
			for (int i = 0; i < spots.Count; i++)
			{
				// The modulo wraps the last spot back to the first, closing the loop. A single
				// spot draws a zero-length line to itself.
				int nextIndex = (i + 1) % spots.Count;
				if (spots[i] != null && spots[nextIndex] != null)
				{
					Gizmos.DrawLine(spots[i].PatrolPosition, spots[nextIndex].PatrolPosition);
				}
			}
		}

		public void CreateSpot()
		{
			var ps = new GameObject($"Patrol Point {spots.Count + 1}", typeof(PatrolSpot));
			ps.transform.parent = transform;
			ps.transform.position = transform.position;
			spots.Add(ps.GetComponent<PatrolSpot>());
		}
	}
}
