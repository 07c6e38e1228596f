/*
 * In the editor outside play mode, copies a palette asset's shade and accent colors into global
 * shader arrays every frame, and sets a global blend value when setT is on.
 */
using System;
using UnityEngine;

namespace LanraRen.Common.Rendering
{
	[ExecuteInEditMode]
	public class DebugPaletteSetter : MonoBehaviour
	{
		public PaletteAsset palette;
		public int index;
		public bool setT;
		[Range(0,1)]
		public float t;
		
		void Update()
		{
			if (!Application.isPlaying && palette != null)
				ApplyPalette();
		}

		private void ApplyPalette()
		{
			var shades = Array.ConvertAll(palette.palette.colors.shades, c => (Vector4) c);
			var accents = Array.ConvertAll(palette.palette.colors.accents, c => (Vector4) c);
			if(setT)
				Shader.SetGlobalFloat("_paletteT", t);
			// The slot number is part of the global name, so index 2 writes _p2Shades and
			// _p2Accent.
			Shader.SetGlobalVectorArray($"_p{index}Shades", shades);
			Shader.SetGlobalVectorArray($"_p{index}Accent", accents);
		}
	}
}
