/*
 * Each call to Refresh resizes the target sprite renderers and box colliders from the drawn size
 * of one source renderer; with no source set, nothing changes.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.Content {
public class PropagateSpriteSize : MonoBehaviour {
    public SpriteRenderer self;
    public SpriteRenderer[] targets;
    public ColliderTarget[] colliderTargets;

    public void Refresh() {
        if (self != null) {
            var mySize = self.sprite.bounds.size;
            foreach (var spriteRenderer in targets) {
                var otherSize = spriteRenderer.sprite.bounds.size;
                // Each target keeps its sprite ratio to the source: a 2x1 source sprite and a 4x1
                // target sprite give scale (2,1), so a source size of (3,3) makes the target
                // (6,3).
                var scale = new Vector2(otherSize.x / mySize.x, otherSize.y / mySize.y);
                spriteRenderer.size = self.size * scale;
            }
            foreach (var col in colliderTargets.Where(t => t.target != null)) {
                // Collider size is the source size scaled per axis minus margin: size (4,2),
                // scaling (1,0.5) and margin (0.2,0) give (3.8,1).
                col.target.size = self.size * col.scaling - col.margin;
                if (col.autoOffset) {
                    // The offset is only changed when autoOffset is set.
                    col.target.offset = self.size * col.scaledOffset;
                }
            }
        }
    }

    [Serializable]
    public class ColliderTarget {
        public bool autoOffset;
        public BoxCollider2D target;
        public Vector2 scaling = new Vector2(1f, 1f);
        public Vector2 margin = new Vector2(0f,0f);
        [FormerlySerializedAs("scaledBase")]
        public Vector2 scaledOffset = new Vector2(0f,0f);
    }

}
}
