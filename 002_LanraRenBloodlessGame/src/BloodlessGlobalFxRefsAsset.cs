/*
 * Settings asset, created from the editor menu, that maps string keys to effect GameObjects.
 */
using JetBrains.Annotations;
using LanraRen.Basics;
using LanraRen.Common.Interactables;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
	[CreateAssetMenu(menuName = "Bloodless/Settings/Global Fx")]
	public class BloodlessGlobalFxRefsAsset : ScriptableObject
	{
		public GenericDictionary<string, GameObject> refs;
	}
}
