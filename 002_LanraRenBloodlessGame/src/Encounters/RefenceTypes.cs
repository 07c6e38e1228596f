/*
 * Serializable integer ids that Spawn passes to Encounter to look up an enemy prefab or a spawn
 * point.
 */
using System;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.Common.Xnode;
using UnityEngine;

namespace LanraRen.BloodlessGame.Encounters
{
	[Serializable]
	public class EnemyReference
	{
		public int id;
	}

	[Serializable]
	public class SpawnPointReference
	{
		public int id;
	}
}
