/*
 * Checkpoint placed in a scene that registers itself with MonoSceneManager on Awake under its
 * GuidObject id. Save makes it the touched checkpoint only when it is not already active, and it
 * may also run a persistence save. SpawnPlayer places a player at its spot and floor and fires the
 * spawned-here event.
 */
using LanraRen.Basics;
using LanraRen.Common.Floors2D;
using LanraRen.Common.Ids;
using LanraRen.GameStructure;

using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame
{
	[RequireComponent(typeof(GuidObject))]
	public class ManualCheckpoint : MonoBehaviour, ICheckpoint
	{
		[SerializeField] private bool persistenceSave = true;
		
		[SerializeField] private Transform playerSpot;
		[SerializeField] private bool healPlayer;
		[SerializeField] private int playerFloor;

		[SerializeField] private UnityEvent Saved;
		[SerializeField] private UnityEvent OnSpawnedHereEvent;

		private GuidObject idObject;

		public string Id => idObject.objID;
        /// <summary>
        /// Falls back to the checkpoint's own position when no spot Transform is assigned.
        /// </summary>
        public Vector3 PlayerSpot => playerSpot ? playerSpot.position : transform.position;

        public bool IsActiveCheckpoint => this == MonoSceneManager.Instance.CheckpointInstance;

		private void Awake()
		{
			idObject = GetComponent<GuidObject>();
			MonoSceneManager.Instance.RegisterCheckpointInstance(this);

			Debug.LogFormat("Checkpoint registered with id {0}", Id);
        }

        public void Save()
		{
			// save checkpoint only if it's not current one
			if (!IsActiveCheckpoint)
			{
				MonoSceneManager.Instance.OnTouchedCheckpoint(this);

				Saved?.Invoke();
			}
			
			// The persistence save runs even when this checkpoint was already active, so touching
			// the active checkpoint again still triggers it.
			if (this.persistenceSave)
			{
				MonoSingleton<BloodlessGameStateManager>.Instance.PerformPersistenceSave();
			}
		}

		public void SpawnPlayer(GameObject player)
		{
			player.transform.position = PlayerSpot;
			player.GetComponentInChildren<StairsWalker>().SetFloor(playerFloor);

			OnPlayerSpawnedHere();
		}

		public void OnPlayerSpawnedHere()
		{
			OnSpawnedHereEvent.Invoke();
		}
	}
}
