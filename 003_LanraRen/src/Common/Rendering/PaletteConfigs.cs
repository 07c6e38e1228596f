/*
 * Settings asset holding the default palette, the transitioner setup and the flag stored in
 * lockPaletteFlag.
 */
using LanraRen.Blackboards;
using UnityEngine;

namespace LanraRen.Common.Rendering
{
	[CreateAssetMenu(menuName = "Bloodless/Settings/Palettes")]
	public class PaletteConfigs : ScriptableObject
	{
		public PaletteAsset defaultPalette;
		public PaletteTransitioner.Setup transitioner;
		public FlagVariable lockPaletteFlag;
	}
}
