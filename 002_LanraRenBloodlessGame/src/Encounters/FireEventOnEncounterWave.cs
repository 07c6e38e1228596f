/*
 * Listens to the wave events of an encounter, either the override or the nearest Encounter up the
 * hierarchy. When the wave whose index equals waveIndex starts, it activates toggleObjects and
 * raises Started; when that wave finishes, it deactivates them and raises Finished. The
 * subscriptions made in Awake are removed on destroy.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.Encounters
{
	public class FireEventOnEncounterWave : MonoBehaviour
	{
		public Encounter encounterOverride;
		public int waveIndex;
		public GameObject[] toggleObjects;

		[FormerlySerializedAs("Event")] public UnityEvent Started;
		public UnityEvent Finished;
		private Encounter encounter;

		private void Awake()
		{
			encounter = encounterOverride != null ? encounterOverride : GetComponentInParent<Encounter>();
			encounter.WaveStarted += OnWaveStart;
			encounter.WaveFinished += OnWaveEnd;
		}

		private void OnDestroy()
		{
			if (encounter != null)
			{
				encounter.WaveStarted -= OnWaveStart;
				encounter.WaveFinished -= OnWaveEnd;
			}
		}

		private void OnWaveStart(int index)
		{
			if (waveIndex == index)
			{
				SetWaveActive(true);
				Started.Invoke();
			}
		}

		private void OnWaveEnd(int index)
		{
			if (waveIndex == index)
			{
				SetWaveActive(false);
				Finished.Invoke();
			}
		}
		
		private void SetWaveActive(bool value)
		{
			foreach (GameObject o in toggleObjects)
			{
				o.gameObject.SetActive(value);
			}
		}
	}

}
