/*
 * Stretches and rotates a sprite so it spans from the object's position when enabled to where it
 * is now, like a trail; it also runs in edit mode.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.Effects
{
    [ExecuteInEditMode]
    public class SpriteLineTrail : MonoBehaviour
    {
        // Optional if fading behaviour scripts etc have needs
        public SpriteRenderer spriteOverride;
        public float extraSize;

        private const float MoveTolerance = 0.1f;

        private Vector3 startingPos;
        private Quaternion startingRot;
        private Vector3? lastPos;
        private SpriteRenderer spriteRenderer;

        /// <summary>
        /// True on the first update after enabling, then only after moving more than MoveTolerance
        /// from the last refreshed position.
        /// </summary>
        public bool Moved => !lastPos.HasValue || Vector3.Distance(lastPos.Value, transform.position) > MoveTolerance;

        private void Awake()
        {
            spriteRenderer = spriteOverride != null ? spriteOverride : GetComponent<SpriteRenderer>();
        }

        private void OnEnable()
        {
            startingPos = transform.position;
            spriteRenderer.enabled = false;
        }

        private void OnDisable()
        {
            lastPos = null;
        }

        private void Update()
        {
            if (Moved)
            {
                spriteRenderer.enabled = true;
                var dir = startingPos - transform.position;

                // Scale Sprite
                spriteRenderer.size = new Vector2(dir.magnitude + extraSize, spriteRenderer.size.y);

                var right = Vector3.right;
                if (transform.parent != null)
                {
                    // Scaling by the parent's lossyScale flips the reference axis when the parent
                    // is mirrored.
                    right = Vector3.Scale(transform.parent.lossyScale, Vector3.right);
                }

                // Rotate the sprite
                transform.rotation = Quaternion.FromToRotation(-right,
                    dir);
                lastPos = transform.position;
            }
        }
    }
}
