/*
 * Blends two movement presets by a factor and applies the result each physics step through
 * MovementUtils.DoFixedUpdate. The blend is cached in movement and is only rebuilt by SetMovements
 * or SetMovementLerp. SetMovements must therefore run before DoFixedUpdateMove, because movement
 * starts null.
 */
using LanraRen.Common.Movement;
using UnityEngine;

namespace LanraRen.Common.Movement
{
    public class CharacterMovementMixer
    {
        private CharMovementPresetAsset p0;
        private CharMovementPresetAsset p1;
        private float t;
        private ICharacterMovement movement;     
        public void DoFixedUpdateMove(IMovingChar character, Vector2 input, Vector2 wind)
        {
            MovementUtils.DoFixedUpdate(movement, character, input,wind);
        }

        public void SetMovements(CharMovementPresetAsset p0, CharMovementPresetAsset p1, float t)
        {
            this.p0 = p0;
            this.p1 = p1;
            this.t = t;
            
            RefreshLerp();
        }
        
        /// <summary>
        /// Changes only the factor and keeps the presets from the last SetMovements call.
        /// </summary>
        public void SetMovementLerp(float t)
        {
            this.t = t;
            RefreshLerp();
        }

        void RefreshLerp()
        {
                movement = LanraRen.Common.Movement.CharacterMovement.FromLerp(p0, p1, t);
        }
    }
}
