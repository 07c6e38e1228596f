/*
 * Drives an Animator and sprite flipping from a moving character. Each frame it sends the
 * character's speed to a float parameter and watches the horizontal look direction for sign
 * changes. Start creates a TrackedVariable whose callback is OnFlip. OnFlip sets flipX on the
 * chosen SpriteRenderer and fires the direction trigger.
 */
using LanraRen.Basics.Utils;
using UnityEngine;

namespace LanraRen.Common.Movement
{
    [RequireComponent(typeof(IMovingChar))]
    [RequireComponent(typeof(Animator))]
    public class AnimateByRigidbodyMove : MonoBehaviour
    {
        private static readonly int VelocityMagnitude = Animator.StringToHash("velocity_magnitude");
        private static readonly int ChangedDirection = Animator.StringToHash("changed_direction");

        private IMovingChar _char;
        private Animator animator;
        TrackedVariable<bool> flipVar;
        void Start()
        {
            _char = GetComponent<IMovingChar>();
            animator = GetComponent<Animator>();

            flipVar = new TrackedVariable<bool>(false, OnFlip);
            // The inspector override wins. Otherwise a SpriteRenderer on this object is used,
            // which may be absent, hence the null check in OnFlip.
            if (spriteRendererOverride != null)
                spr = spriteRendererOverride;
            else
                spr = GetComponent<SpriteRenderer>();
        }

        public SpriteRenderer spriteRendererOverride;
        
        SpriteRenderer spr;

        void Update()
        {
            UpdateDirection();
            animator.SetFloat(VelocityMagnitude, MovingCharHelpers.GetSpeed(_char));
        }

        private float prevDirection;
        void UpdateDirection()
        {
            var lookX = _char.LookVector.x;

            // A negative product means the sign changed: for example, prev 1 and lookX -0.5 gives
            // -0.5. Starting to look after a zero direction also counts. A zero lookX never flips,
            // but it is stored so the next nonzero value can.
            if (lookX * prevDirection < 0 || (prevDirection == 0 && lookX != 0))
            {
                flipVar.Value = _char.LookVector.x < 0;

            }

            prevDirection = lookX;
        }

        void OnFlip(bool old, bool flip)
        {
            if (spr != null)
                spr.flipX = flip;
            animator.SetTrigger(ChangedDirection);
        }
    }
}
