/*
 * Asset listing enemy prefabs, each paired with a string id, creatable from the Bloodless asset
 * menu.
 */
using System;
using LanraRen.BloodlessGame.EnemyLogic;
using UnityEngine;

namespace LanraRen.BloodlessGame.Encounters
{
	[CreateAssetMenu(menuName = "Bloodless/Enemy Set")]
	public class EnemySet : ScriptableObject
	{

		[Serializable]
		public class Entry
		{
			public Enemy prefab;
			public string id;
		}

		public Entry[] entries;

	}
}
