/*
 * Graph node holding settings for spawning a prefab at a normalized time, with options to store
 * the position at start, inherit flip and override the pivot. It builds a SpawnPrefabStepComponent
 * from itself.
 */
using LanraRen.BloodlessGame.XNode;
using LanraRen.Common.Xnode;
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [NodeSubcategory("Projectiles")]
    public class SpawnPrefabStepComponentNode : SingleStepComponentNode
    {
        [Range(0f, 1f)]
        public float normalizedStart;
        public bool storePositionAtStart;

        [FormerlySerializedAs("inheritScale")]
        public bool inheritFlip;

        public GameObject prefab;

        public string pivotOverride;
        protected override HitActionStepComponentBase BuildComponent()
        {
            return new SpawnPrefabStepComponent(this);
        }
    }
}
