/*
 * Graph node holding settings for dropping FallHazard projectiles: trigger time, repeats and their
 * interval, fall delay, lock-on direction and placement mode. It builds a DropHazardStepComponent,
 * handing it the node itself.
 */
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.XNode;
using LanraRen.BloodlessGame.XNode.SpawnPatterns;
using LanraRen.Common.Xnode;
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [NodeSubcategory("Projectiles")]
    public class DropHazardNode : SingleStepComponentNode
    {
        public FallHazard projectile;
        [Range(0f, 1f)]
        public float triggerTime;
        public int repeats;
        [Range(0f, 1f)]
        public float repeatInterval;
        public float fallDelay;
        public bool directionFromLockOn;
        public PositionMode positionMode;
        public const float viewportPadding = 2.5f;

        /// <summary>
        /// FormerlySerializedAs lets data saved under the old field name arc still load into this
        /// field.
        /// </summary>
        [FormerlySerializedAs("arc")]
        [Output] public SpawnPatternNode.Connection pattern;
        public float patternDuration = 0.5f;

        public enum PositionMode
        {
            OnPlayer,
            RandomInView,
            Pattern
        }

        /// <summary>
        /// Null if nothing is connected to the pattern output or the connected node is not a
        /// SpawnPatternNode.
        /// </summary>
        public SpawnPatternNode GetSpawnPatternNode()
        {
            return this.GetOutput<SpawnPatternNode>("pattern");
        }

        protected override HitActionStepComponentBase BuildComponent()
        {
            return new DropHazardStepComponent(this);
        }
    }
}
