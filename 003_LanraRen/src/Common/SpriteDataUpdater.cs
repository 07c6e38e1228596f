/*
 * Writes per-vertex data into sprite vertex attributes: a reflection offset goes into the Tangent
 * channel and wind sway values go into the Normal channel. The data is set on the Sprite itself,
 * so the two hash sets record which sprites were already written and each sprite is processed
 * once. RegisterExtraDataWasSetFor marks a sprite as done without writing anything.
 */
using System;
using System.Collections.Generic;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using Unity.Collections;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.U2D;
using Object = UnityEngine.Object;

namespace LanraRen.Common
{
    public class SpriteDataUpdater : SceneComponent
    {
        
        const bool logOwners = false;
        
        private readonly HashSet<Sprite> spritesWithReflectionData = new();
        private readonly HashSet<Sprite> spritesWithExtraData = new();

        
        protected override void OnAwake(){}
        

        public void SetupReflectionForSprite(Sprite sprite, Transform origin, Transform pivot, bool force = false, float yOffset = 0)
        {
            // HashSet.Add returns false for a sprite seen before; force rewrites the data anyway.
            if (!spritesWithReflectionData.Add(sprite) && !force) return;

            var vertices = sprite.vertices;
            var n = vertices.Length;

            var pivotPosition = (Vector2)pivot.position;
            
            // The TempJob buffer is disposed right after SetVertexAttribute.
            var output = new NativeArray<Vector2>(n, Allocator.TempJob);
            for (var i = 0; i < n; i++)
                output[i] = pivotPosition - (Vector2)origin.TransformPoint(vertices[i]) + yOffset * Vector2.up;

            sprite.SetVertexAttribute(VertexAttribute.Tangent, output);
            
            output.Dispose();
        }

        public void SetupExtraDataFor(Sprite sprite, Bounds bounds, Common.Effects.WindSwayVertexSetup setup)
        {
            if (!spritesWithExtraData.Add(sprite))
                return;

            var vertices = sprite.vertices;
            var n = vertices.Length;
            var output = new NativeArray<Vector2>(sprite.vertices.Length, Allocator.TempJob);
            var min = bounds.min;
            var height = bounds.size.y;
            
            for (var i = 0; i < n; i++)
            {
                // The vertex's height above the bottom of the bounds, in world units, computed
                // through setup.transform.
                var vertexWorldY = setup.transform.TransformPoint(vertices[i].To3D()).y - min.y;

                // x holds setup.setup cast to int. y is the curve evaluated at the vertex's height
                // fraction, mapped into the range setup.min to setup.max. For example, bottom 0,
                // height 4 and vertex y 1 give fraction 0.25; a curve value of 0.5 with range 0 to
                // 2 then gives 1.
                var vertexColor = new Vector2((int)setup.setup, 
                    Mathf.Lerp(setup.min, setup.max, 
                        setup.curve.Evaluate(vertexWorldY / height)));
                
                output[i] = vertexColor;
            }

            sprite.SetVertexAttribute(VertexAttribute.Normal, output);
            output.Dispose();
        }

        /// <summary>
        /// Returns true when the sprite was not marked yet. Either way, SetupExtraDataFor skips the
        /// sprite afterwards.
        /// </summary>
        public bool RegisterExtraDataWasSetFor(Sprite sprite)
        {
            //Return false if we are overriding the sprite data
            return spritesWithExtraData.Add(sprite);
        }
    }
}
