/*
 * Slides a UI image along x across its parent in repeating passes. Each pass picks a random start
 * inside spawnArea (given as fractions of the parent rect), moves a random share of the parent's
 * width at a random speed, and fades in and out. It then waits 0.5 to 1.5 seconds and starts
 * another pass.
 */
using DG.Tweening;
using JammerTools.Common;
using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.Common.UI.Effects
{
	public class ScrollingIcon : MonoBehaviour
	{
		public Rect spawnArea = new Rect(0,0, 0.2f, 0.2f);
		public Vector2 dir = new Vector2(1, 0);
		public float minDistance = 0.4f;
		public float maxDistance = 0.8f;
		public float fadeTime = 0.5f;
		public float minSpeed = 100;
		public float maxSpeed = 150;

		private Rect parentRect;
		private RectTransform rectTransf;
		private Image img;

		void Awake()
		{
			rectTransf = GetComponent<RectTransform>();
			// GetComponentInParent checks the parent itself first, so this is the parent's rect,
			// read only once.
			parentRect = transform.parent.GetComponentInParent<RectTransform>().rect;
			img = GetComponent<Image>();
			StartNewTween(true);
		}

		private void StartNewTween(bool startingTween = false)
		{
			if(this == null)
				return;
			float xSpawnT = UnityEngine.Random.value;
			rectTransf.anchoredPosition = GetNewStartingPos(xSpawnT);
			var seq = DOTween.Sequence();
			if (!startingTween)
				seq.Append(img.DOFade(1, fadeTime));
			// Mathf.Lerp clamps t, so xSpawnT 0.8 with a roll of 0.3 gives -0.1, which yields
			// minDistance; with width 800, a factor of 0.6 gives 480 units, which take 4 seconds
			// at 120 per second.
			var distanceT = UnityEngine.Random.value - 0.5f * xSpawnT;

			var amountToMove = Mathf.Lerp(minDistance, maxDistance, distanceT) * parentRect.width;
			var moveSpeed = Mathf.Lerp(minSpeed, maxSpeed, UnityEngine.Random.value);
			var duration = amountToMove / moveSpeed;
			seq.Join(rectTransf.DOAnchorPosX(rectTransf.anchoredPosition.x + amountToMove, duration).SetEase(Ease.Linear));
			
			// Fade-out begins fadeTime before the sequence ends, so the icon is invisible when the
			// move stops.
			float fadeStart = seq.Duration(true) - fadeTime;
			seq.Insert(fadeStart, img.DOFade(0, fadeTime));
			seq.OnComplete(OnTweenComplete);
			// The tween runs regardless of Time.timeScale.
			seq.SetUpdate(true);
		}

		private void OnTweenComplete()
		{
			Wait.ForSecondsThenDo(UnityEngine.Random.Range(0.5f, 1.5f), () =>
			{	
				StartNewTween();
			});
		}

		private Vector2 GetNewStartingPos(float xSpawnT)
		{	
			var relativePos = new Vector2(
				Mathf.Lerp(spawnArea.xMin, spawnArea.xMax, xSpawnT),
				Mathf.Lerp(spawnArea.yMin, spawnArea.yMax, UnityEngine.Random.value));

			return parentRect.min + relativePos * parentRect.size;
		}
	}
}
