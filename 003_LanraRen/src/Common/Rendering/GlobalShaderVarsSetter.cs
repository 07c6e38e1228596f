/*
 * Writes dither, threshold and index tables into global shader arrays when the object wakes and
 * each time its inspector values change, in edit mode as well as play mode.
 */
using System.Linq;
using UnityEngine;

namespace LanraRen.Common.Rendering
{
	[ExecuteInEditMode]
	public class GlobalShaderVarsSetter : MonoBehaviour
	{
		public float[] ditherPowers = new[]{1.05f, 1.05f, 1.05f, 0.9f};
		public Vector4[] presetThresholds;
		public float[][] thresholds;
		public float[] darkerIndices;
		public float[] lighterIndices;
		public float[] stoneFGIndices;
		public float[] stoneBGIndices;
		public float[] highContrastIndices;
		
		void Awake()
		{
			RefreshVars();
		}

		private void OnValidate()
		{
			RefreshVars();
		}

		private void RefreshVars()
		{
			// Set to 1 in play mode and 0 in the editor, so shaders can branch on it.
			Shader.SetGlobalInt("_GameRunning", Application.isPlaying ? 1 : 0);
			Shader.SetGlobalFloatArray("_presetDitherPowers", ditherPowers);
			
			// Each Vector4 becomes four consecutive floats in x, y, z, w order, so two presets
			// yield eight entries.
			var thresholds = System.Linq.Enumerable.ToArray(presetThresholds.SelectMany(t => new[] {t.x, t.y, t.z, t.w}));
			Shader.SetGlobalFloatArray("_presetsThreshold", thresholds);
			
			// The groups are joined in a fixed order with no separators, so the shader must know
			// each list's length to find where a group ends; every array must be non-null.
			var indices = System.Linq.Enumerable.ToArray(darkerIndices.Concat(lighterIndices).Concat(stoneFGIndices).Concat(stoneBGIndices).Concat(highContrastIndices));
			
			Shader.SetGlobalFloatArray("_presetsIndex", indices);
		}
	}
}
