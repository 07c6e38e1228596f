/*
 * Saves the assigned checkpoint once the Encounter found among this object's parents raises
 * EndingComplete.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.Encounters
{
	public class SaveAfterEncounter : MonoBehaviour
	{
		public Checkpoint checkpoint;
		private Encounter encounter;

		private void Start()
		{
			if (encounter == null)
			{
				encounter = GetComponentInParent<Encounter>();
			}
			encounter.EndingComplete += OnComplete;
		}

		private void OnComplete(Encounter obj)
		{
			checkpoint.Save();
		}

	}
}
