/*
 * Draws a chain as evenly spaced link sprites between this object and a target, repositioned each
 * LateUpdate. Break scatters break pieces along the same line.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic {
	public class SpriteChain : MonoBehaviour {
		public int linkCount = 10;

		public GameObject breakPrefab;
		public SpriteRenderer linkPrefab;
		public bool fromTarget = true;
		public Transform target;
		List<SpriteRenderer> links;

		void Awake() {
			links = new List<SpriteRenderer>();
			for (int i = 0; i < linkCount; i++) {
				var link = Instantiate(linkPrefab, transform);
				links.Add(link);
			}
		}

		void LateUpdate() {
			for (int i = 0; i < linkCount; i++) {
				// t runs from 0 to (n-1)/n, so one end is left without a link. With fromTarget,
				// the first link sits on the target and this object's end is the open one.
				var t = (float) i / linkCount;
				if (fromTarget) {
					t = 1 - t; 
				}
				links[i].transform.position = Vector3.Lerp(transform.position, target.transform.position, t);
			}
		}

		public void SetSprite(Sprite sprite) {
			foreach (var link in links) {
				link.sprite = sprite;
			}
		}

		public void Break() {
			// Without a target, the pieces are laid out toward a point one unit to the right.
			var breakPos = target != null ? target.position : (transform.position + Vector3.right);
			for (int i = 0; i < linkCount; i++) {
				var t = (float) i / linkCount;
				var pos = Vector3.Lerp(breakPos, transform.position, t);
				Instantiate(breakPrefab, pos, transform.rotation);
			}
		}
	}
}
