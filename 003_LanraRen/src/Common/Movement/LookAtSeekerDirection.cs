/*
 * Flips a character to face the horizontal direction of its FlockingSeeker2D. Awake reads the
 * current flip state from the chosen target (the root scale, a list of sprites or a list of
 * transforms) to seed a tracked value with OnFlip as its callback, and Update writes the seeker's
 * look direction into that value. The flipInvert table lines up by index with the sprite or
 * transform list, so with useFlipInvertTable on it needs at least as many items as the list in
 * use.
 */
using LanraRen.Basics.Utils;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.Common.Movement
{
    [RequireComponent(typeof(FlockingSeeker2D))]
    public class LookAtSeekerDirection : MonoBehaviour
    {
        /// <summary>
        /// While locked, Update leaves the facing as it is.
        /// </summary>
        public bool locked;
        private FlockingSeeker2D seeker;
        private TrackedVariable<bool> isFlipped;

        public enum FlipMode
        {
            ScaleRoot,
            SpriteList,
            ScaleList,
        }

        public FlipMode flipMode;

        public SpriteRenderer[] spritesToFlip;
        public Transform[] transformsToFlip;

        public bool useFlipInvertTable;
        public bool[] flipInvert;

        private void Awake()
        {
            seeker = GetComponent<FlockingSeeker2D>();
            // Seeding from the current state keeps the starting facing matched to the scene.
            isFlipped = new TrackedVariable<bool>(CheckIsFlipped(), OnFlip);
        }

        private void Update()
        {
            // A look direction with x equal to 0 keeps the last facing. Otherwise facing right
            // gives flipped true and facing left gives false.
            if (!locked && seeker.LookDirection.x != 0)
            {
                isFlipped.Value = seeker.LookDirection.x > 0;
            }
        }

        private bool CheckIsFlipped()
        {
            switch (flipMode)
            {
                case FlipMode.ScaleRoot:
                    return transform.localScale.x < 0;

                case FlipMode.SpriteList:
                    // Counts as flipped if any one sprite is flipped.
                    foreach (var sprite in spritesToFlip)
                    {
                        if (sprite.flipX)
                            return true;
                    }

                    return false;

                case FlipMode.ScaleList:
                    // Counts as flipped if any one transform has a negative x scale.
                    foreach (var t in transformsToFlip)
                    {
                        if (t.localScale.x < 0)
                            return true;
                    }

                    return false;

                default:
                    Debug.LogError("Impossible enum state: Failed to check if flipped");
                    return false;
            }
        }

        /// <summary>
        /// Only shouldFlip is used; the first argument is ignored.
        /// </summary>
        private void OnFlip(bool wasFlipped, bool shouldFlip)
        {
            switch (flipMode)
            {
                case FlipMode.ScaleRoot:
                    // Keeps the size and sets only the sign, for example scale x 2 becomes -2 when
                    // flipping and stays 2 otherwise.
                    float val = Mathf.Abs(transform.localScale.x) * (shouldFlip ? -1 : 1);
                    transform.localScale = transform.localScale.WithX(val);
                    break;

                case FlipMode.SpriteList:
                    for (int i = 0; i < spritesToFlip.Length; i++)
                    {
                        var inv = useFlipInvertTable ? flipInvert[i] : false;
                        // XOR makes an inverted sprite face the other way: shouldFlip true with
                        // inv true gives flipX false.
                        spritesToFlip[i].flipX = shouldFlip ^ inv;
                    }

                    break;

                case FlipMode.ScaleList:
                    for (int i = 0; i < transformsToFlip.Length; i++)
                    {
                        var t = transformsToFlip[i];
                        var inv = useFlipInvertTable ? flipInvert[i] : false;
                        // The same XOR rule as for sprites, applied to the sign of the x scale.
                        float val1 = Mathf.Abs(t.localScale.x) * (shouldFlip ^ inv ? -1 : 1);
                        t.localScale = t.localScale.WithX(val1);
                    }

                    break;

                default:
                    Debug.LogError("Impossible enum state: Failed to flip object");
                    break;
            }
        }
    }
}
