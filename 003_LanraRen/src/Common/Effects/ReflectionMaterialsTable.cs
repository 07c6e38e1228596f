/*
 * Asset holding rows of material variants, with one variant per ReflectionMode. BuildDictionary
 * maps every variant back to its row, so GetMaterial can then pick the variant for another mode.
 * Refreshed is raised from OnValidate when the asset is edited in the editor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanraRen.Common.Effects
{
    [CreateAssetMenu(menuName = "Common/Effects/Reflection Materials Table")]
    public class ReflectionMaterialsTable : ScriptableObject
	{
		public enum ReflectionMode
		{
			NoWaterOptimized,
			NearWaterNoReflection,
			Reflection,
			Submerge,
			ReflectionSlow,
		}

		public Entry[] entries;

		public event Action Refreshed;


		/// <summary>
		/// Dictionary.Add throws on a repeated key, so a material may appear in only one slot of
		/// one entry across the whole table.
		/// </summary>
		public Dictionary<Material, Entry> BuildDictionary()
		{
			var dictionary = new Dictionary<Material, Entry>();

			foreach (var ent in entries)
			{
				dictionary.Add(ent.noReflectOptimized, ent);
				dictionary.Add(ent.waterInteractionNoReflect, ent);
				dictionary.Add(ent.reflectionVersion, ent);
				dictionary.Add(ent.submergeVersion, ent);
				dictionary.Add(ent.slowVersion, ent);
			}

			return dictionary;
		}


		private void OnValidate()
		{
			Refreshed?.Invoke();
		}


		[Serializable]
        public class Entry
        {
			public Material noReflectOptimized;
			public Material waterInteractionNoReflect;
			public Material reflectionVersion;
			public Material submergeVersion;
			public Material slowVersion;

			/// <summary>
			/// A value outside the five defined modes, such as one cast from an int, throws.
			/// </summary>
			public Material GetMaterial(ReflectionMode reflectionMode)
			{
				switch (reflectionMode)
				{
					case ReflectionMode.NoWaterOptimized:
						return noReflectOptimized;
					case ReflectionMode.NearWaterNoReflection:
						return waterInteractionNoReflect;
					case ReflectionMode.Reflection:
						return reflectionVersion;
					case ReflectionMode.Submerge:
						return submergeVersion;
					case ReflectionMode.ReflectionSlow:
						return slowVersion;
					default:
						throw new ArgumentOutOfRangeException(nameof(reflectionMode), reflectionMode, null);
				}
			}
		}
	}
}
