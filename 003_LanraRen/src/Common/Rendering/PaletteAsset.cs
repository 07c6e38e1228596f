/*
 * Asset that bundles a palette preset with a shader, a material and a list of color renames;
 * GetColor reads a color from the preset by index.
 */
using System;
using UnityEngine;

namespace LanraRen.Common.Rendering
{
	[CreateAssetMenu(menuName = "Common/Rendering/Palette")]
	public class PaletteAsset : ScriptableObject
	{
		[Serializable]
		public class ColorRename
		{
			public string oldName;
			public string newName;
			public int index;
		}
		
		public PalettePreset palette;
		public Shader targetShader;
		public Material toTransform;
		public ColorRename[] renames;

		public Color GetColor(int index) => palette.GetColorByIndex(index);
	}
}
