/*
 * Prepares a sprite for reflection shaders. Start caches the renderer and reads whether the shared
 * material's _ReflectionEnabled is above 0.01. It then hands the sprite and extra sprites to the
 * scene's SpriteDataUpdater, or writes a pivot into a per-renderer property block, or does both.
 * The component disables itself after Start when the object is static or when vertex data is used
 * without per-frame refresh, so LateUpdate repeats the work only for moving sprites.
 */
using System;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.Common.Effects
{
	public class ReflectionSetup : MonoBehaviour
	{
		private static readonly int PivotOverrideVarId = Shader.PropertyToID("_PivotOverride");

		public static readonly int ReflectionEnabledVarId = Shader.PropertyToID("_ReflectionEnabled");

		public static readonly int ReflectionOnlyVarId = Shader.PropertyToID("_DisableMainRendering");

		public static readonly int DisableSubmergeAlphaVarId = Shader.PropertyToID("_DisableSubmergeAlpha");

		public enum Mode
		{
			Regular,
			ReflectionOnlySprite,
			Character,
		}

		public Mode mode;

		public Transform target;
		
		public bool useVertexData = true;
		
		public Sprite[] extraSprites;
		
		public bool refreshVertexDataOnUpdate;
		
		public bool debugMsgs;

		[FormerlySerializedAs("useShaderVariable")]
		public bool useMaterialPropertyBlock;
		
		bool isSpriteReady = true;
		
		[FormerlySerializedAs("yOffset")]
		public float yOffsetPropBlock;
		public float vertexPivotYOffset;

		public bool ignoreAutoCalculation;
		public bool disableSubmerge;
		public bool disableReflection;

		[NonSerialized]
		private SpriteRenderer _debugSrCache;
		public SpriteRenderer _EditorSpriteRendererCache
		{
			get
			{
				// Fetched on first access, so it works even before Start has run.
				if (Equals(_debugSrCache, null))
				{
					_debugSrCache = GetComponent<SpriteRenderer>();
				}
				return _debugSrCache;
			}
		}

		public bool IgnoreAutoCalculation => ignoreAutoCalculation;

		SpriteRenderer sr;

		Camera mainCam;
		Bounds refBounds;

		MaterialPropertyBlock _propBlock;
		Sprite oldSprite;
		Vector2[] verts;

		bool reflectionEnabled;

		void Start()
		{
			sr = GetComponent<SpriteRenderer>();
			mainCam = Camera.main;

			_propBlock = new MaterialPropertyBlock();
			
			if (target == null)
				target = transform;

			if (sr == null || sr.sprite == null)
			{
				isSpriteReady = false;
				return;
			}
			
			if(sr.sharedMaterial.HasFloat(ReflectionEnabledVarId))
			{
				var reflectionEnabled = sr.sharedMaterial.GetFloat(ReflectionEnabledVarId);
				if (reflectionEnabled > 0.01f)
					this.reflectionEnabled = true;
			}

			refBounds = sr.localBounds;

			if (useVertexData)
			{
				RefreshVertexData();
			}

			if (useMaterialPropertyBlock)
			{
				UpdatePropertyBlock();
			}

			// When it is disabled here, the property block is written only once, in Start.
			if (this.gameObject.isStatic || (useVertexData && !refreshVertexDataOnUpdate))
			{
				this.enabled = false;
			}
		}

		private void LateUpdate()
		{
			// Off-screen sprites return early and skip both the property block write and the
			// vertex refresh.
			if (sr == null || this.gameObject.isStatic || !_EditorSpriteRendererCache.isVisible)
				return;

			if (useMaterialPropertyBlock)
			{
				UpdatePropertyBlock();
			}

			if (refreshVertexDataOnUpdate && useVertexData)
			{
				RefreshVertexData(true);
			}

			oldSprite = _EditorSpriteRendererCache.sprite;
		}

		private void RefreshVertexData(bool force = false)
		{
			
			var updater = MonoScene.Current.GetSceneComponent<SpriteDataUpdater>();
			
			
			if (_EditorSpriteRendererCache.sprite != null)
			{
				// Only the main sprite passes vertexPivotYOffset, and extra sprites get that
				// parameter's default value.
				updater.SetupReflectionForSprite(_EditorSpriteRendererCache.sprite, this.transform, target != null ? target : transform, force, vertexPivotYOffset);
			}
			
			foreach (var extraSprite in extraSprites)
			{
				updater.SetupReflectionForSprite(extraSprite, this.transform, target != null ? target : transform, force);
			}
		}

		void UpdatePropertyBlock()
		{
			if (!reflectionEnabled)
				return;
			
			// Reading the block first keeps any other properties already set on this renderer.
			_EditorSpriteRendererCache.GetPropertyBlock(_propBlock);
			// For example, a target at (1, 2, 0) with yOffsetPropBlock 0.5 gives a pivot of (1,
			// 2.5, 0).
			_propBlock.SetVector(PivotOverrideVarId, target.position + Vector3.up * yOffsetPropBlock);
			_EditorSpriteRendererCache.SetPropertyBlock(_propBlock);
		}


		public Rect _EditorGetReflectionRect()
		{
			var bounds = _EditorSpriteRendererCache.bounds;
			// Bounds centered at (2, 3) with size (4, 2) give a rect starting at (2, 1) with size
			// (4, 2): one full height below the center, at the center's x.
			return new Rect(bounds.center - bounds.size.WithX(0), bounds.size);
		}

		public Rect _EditorGetBoundsRect()
		{
			var bounds = _EditorSpriteRendererCache.bounds;
			return new Rect(bounds.center, bounds.size);
		}
	}
}
