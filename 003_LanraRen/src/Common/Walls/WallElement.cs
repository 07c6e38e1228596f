/*
 * One placeable wall sprite piece. On validate it finds the nearest parent WallGroup and reads
 * that group's preset. Unless overrideZPos is set, it then sets its local z from the preset. At
 * runtime the renderer's sprite is swapped among baseSprite, altSprite and fadedSprite.
 */
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.Common.Walls
{
		[SelectionBase]
		public class WallElement : MonoBehaviour
		{
			[SerializeField, HideInInspector] private WallGroup wallGroup;
			
			public SpriteRenderer sprite;

			/// <summary>
			/// Null when no parent WallGroup was found, which also skips the z placement in
			/// OnValidate.
			/// </summary>
			public WallPreset preset => wallGroup?.wallPreset;
			
			public WallDirection direction;
			public GameObject cornerSprite;
			public GameObject altCornerSprite;
			public bool overrideZPos = false;

			public bool hasAltSprite => altSprite != null;

			[HideInInspector]
			public Sprite altSprite;

			public bool hasFadedSprite => fadedSprite != null;
			
			[HideInInspector]
			public Sprite baseSprite;
			
			[HideInInspector]
			public Sprite fadedSprite;

			public WallSpawn[] debugOptions;

			private void OnValidate()
			{
				this.wallGroup = GetComponentInParent<WallGroup>();

				if (this.preset && !this.overrideZPos)
				{
					// Front-facing directions (the three southern ones) sit at z 0; others use
					// heightZOffset, e.g. North with the default preset gets z 0.5.
					var zOffset = direction.IsFrontFacing() ? 0 : this.preset.heightZOffset;
					this.transform.localPosition = this.transform.localPosition.WithZ(zOffset);
				}
			}

			public void SetUseAltSprite(bool active)
			{
				sprite.sprite = active ? altSprite : baseSprite;
			}

			public void ToggleAltSprite()
			{
				// Shows altSprite unless it is already showing, in which case it goes back to
				// baseSprite; e.g. showing faded, a toggle switches to alt.
				SetUseAltSprite(sprite.sprite != altSprite);
			}
			
			public void SetUseFadedSprite(bool active)
			{
				sprite.sprite = active ? fadedSprite : baseSprite;
			}

			public void ToggleFadedSprite()
			{
				SetUseFadedSprite(sprite.sprite != fadedSprite);
			}
		}		
}
