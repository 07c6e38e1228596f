/*
 * Cycles the main menu through its child camera objects, all made inactive on Awake. After a start
 * delay, a coroutine repeatedly waits, fades the image to black, switches to the next camera and
 * fades back in.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame
{
	public class MainMenuCameraLoop : MonoBehaviour
	{
		public float startDelay = 2f;
		public float interval = 5f;
		public float fadeInTime = 0.5f;
		public float fadeToBlackTime = 1f;
		public Image fade;

		List<GameObject> cameras;
		
		private void Awake()
		{
			cameras = new List<GameObject>();
			foreach (Transform child in transform)
			{
				cameras.Add(child.gameObject);
				child.gameObject.SetActive(false);
			}
		}

		private void Start()
		{
			StartCoroutine(DOCameraLoop());
		}

		IEnumerator DOCameraLoop()
		{
			yield return new WaitForSeconds(startDelay);
			
			// No camera is activated before the first switch, which turns on index 1; with three
			// children the order is 1, 2, 0, 1.
			int i = 0;
			
			while (true)
			{
				yield return new WaitForSeconds(interval);
			
				yield return fade.DOFade(1f, fadeToBlackTime).From(0f).WaitForCompletion();
				cameras[i].gameObject.SetActive(false);
				i++;
				i %= cameras.Count;
				cameras[i].gameObject.SetActive(true);
				// Waits one frame so the newly active camera renders before the fade-in.
				yield return null;
				yield return fade.DOFade(0f, fadeInTime).From(1f).WaitForCompletion();
			}
		}
	}
}
