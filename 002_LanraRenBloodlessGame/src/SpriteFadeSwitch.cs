/*
 * Indexed switch whose entries are groups of sprite renderers; Refresh receives the previous and
 * the new index.
 */
using System.Linq;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
	public class SpriteFadeSwitch : MonoIndexedSwitch<SpriteFadeSwitch.Entry>
	{
		[System.Serializable]
		public class Entry
		{
			public SpriteRenderer[] sprites;
		}

		protected override void Refresh(int prevIndex, int index)
		{
			states.Skip(prevIndex).Take(index-prevIndex);
		}
	}
}
