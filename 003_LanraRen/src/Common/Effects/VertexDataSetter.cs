/*
 * Runs in edit mode and every frame. It writes into the sprite's TexCoord3 each vertex's height as
 * a fraction of the renderer's world bounds, 0 at the bottom and 1 at the top, with x left at 0.
 */
using LanraRen.Common.Utils;
using Unity.Collections;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.U2D;

namespace LanraRen.Common.Effects
{
	[ExecuteInEditMode]
	public class VertexDataSetter : MonoBehaviour
	{
		SpriteRenderer sr;

		private void Awake()
		{
			sr = GetComponent<SpriteRenderer>();

			RefreshVertexData();
		}

		private void OnValidate()
		{
			RefreshVertexData();
		}

		private void Update()
		{
			RefreshVertexData();
		}

		private void RefreshVertexData()
		{
			if (sr == null)
				return;

			var sprite = sr.sprite;
			if (sprite == null)
				return;
			
			var heights = new NativeArray<Vector2>(sprite.vertices.Length, Allocator.Temp);

			// This is expensive. Cache this if you can.
			var verts = sprite.vertices;
			var length = verts.Length;
			
			var bounds = sr.bounds;

			var boundsMin = bounds.min;
			var boundsSize = bounds.size;
			
			for (int i = 0; i < length; i++)
			{
				var worldPos = (Vector2)transform.TransformPoint(verts[i].To3D());
				var boundsDist = worldPos - (Vector2)boundsMin;
				
				// With bounds.min.y 2 and size.y 4, a vertex at world y 3 gets 0.25.
				heights[i] = new Vector2(0, boundsDist.y / boundsSize.y);
			}
			
			// The attribute is set on the Sprite asset itself, so every renderer showing that
			// sprite sees these values.
			sr.sprite.SetVertexAttribute(VertexAttribute.TexCoord3, heights);
		}
	}
}
