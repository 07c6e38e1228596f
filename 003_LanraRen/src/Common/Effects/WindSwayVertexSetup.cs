/*
 * Writes per-vertex data into TexCoord2 of the renderer's sprite and each extra sprite, at Start
 * and on inspector edits. The x value holds the LightingSetup number. The y value holds a sway
 * amount: the curve is read at the vertex's height within the renderer's bounds and mapped between
 * min and max.
 */
using LanraRen.Common.Debugging;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using Unity.Collections;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.U2D;

namespace LanraRen.Common.Effects
{
	[ExecuteInEditMode]
	public class WindSwayVertexSetup : MonoBehaviour
	{
		public enum LightingSetup
		{
			Unlit = -1,
			Darker = 0,
			Lighter = 1,
			StoneFg = 2,
			StoneBg = 3,
			HighContrast = 4,
		}
		
		SpriteRenderer sr;

		[Header("Wind Sway)")]
		public float min = 0f;
		public float max = 1f;
		public AnimationCurve curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

		[Header("Lighting Setup")]
		public LightingSetup setup;

		public Sprite[] extraSprites;
		
		NativeArray<Vector2> offsets;


		void Start()
		{
			sr = GetComponent<SpriteRenderer>();

			RefreshVertexData();
		}

		private void OnValidate()
		{
			RefreshVertexData();
		}

		private void RefreshVertexData()
		{
			if (sr == null)
				return;

			var spr = sr.sprite;
			SpriteDataUpdater spriteDataUpdater = null;
			
			void ApplyToSprite(Sprite sprite)
			{
				if (sprite == null)
					return;

				// In play mode a false answer from the scene's SpriteDataUpdater leaves the sprite
				// untouched. In edit mode the updater is null, the comparison is false, and the
				// data is written.
				if (spriteDataUpdater?.RegisterExtraDataWasSetFor(sprite) == false)
					return;
				
				offsets = new NativeArray<Vector2>(sprite.vertices.Length, Allocator.Temp);

				var verts = sprite.vertices;
				var length = verts.Length;

				// Extra sprites are measured against this renderer's bounds too.
				var bounds = sr.bounds;
				var boundsMin = bounds.min;
				var boundsSizeY = bounds.size.y;

				for (int i = 0; i < length; i++)
				{
					var y = (((Vector2)transform.TransformPoint(verts[i].To3D())).y - boundsMin.y);
					// With min 0, max 1, the linear curve, setup StoneFg and a vertex halfway up,
					// the pair is (2, 0.5).
					offsets[i] = new Vector2((int)setup, Mathf.Lerp(min, max, curve.Evaluate(y / boundsSizeY)));
				}

				sprite.SetVertexAttribute(VertexAttribute.TexCoord2, offsets);
				if (false == sprite.HasVertexAttribute(VertexAttribute.TexCoord2))
					TalsaVikDebugging.LogError("Missing Vertex Attribute", gameObject);
			}

			if (Application.isPlaying)
				spriteDataUpdater = MonoScene.Current.GetSceneComponent<SpriteDataUpdater>();

			ApplyToSprite(spr);
			foreach (var extraSpr in extraSprites)
				ApplyToSprite(extraSpr);
		}
	}
}
