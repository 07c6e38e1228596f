/*
 * Pin spot for a fast-travel bell. It registers under the scene id with the FT_ prefix, so it does
 * not collide with the scene's own spot on the same board. On Start it takes its color from the
 * parent node's palette, using the unlocked or locked index, and shows the outline only when its
 * scene is unlocked for fast travel. The pulsing scale stays off until OnSelect enables it, and
 * DoSelectAnimation turns on the shake and raises shakeStartedEvent.
 */
using UnityEngine;
using LanraRen.Basics;
using LanraRen.BloodlessGame.UI.Map.Nodes;
using LanraRen.Tweens;
using UnityEngine.Events;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame.UI.Map.PinBoard
{
    [RequireComponent(typeof(PeriodShake))]
    public class MapBellPinSpot : MapPinSpotBase
    {
        public const string FastTravelIdPrefix = "FT_";

        [SerializeField]
        private string sceneId;

        public override string Id => IdForScene(sceneId);

        private PeriodShake shakeTweener;
        private PulsateScaleWhileEnabled scaleTween;

        public UnityEvent shakeStartedEvent;
        public Image outline;

        private bool visited;
        private Image img;

        protected override void OnAwake()
        {
            shakeTweener = GetComponent<PeriodShake>();
            scaleTween = GetComponent<PulsateScaleWhileEnabled>();
            img = GetComponent<Image>();

            scaleTween.enabled = false;
        }

        private void Start()
        {
            var unlocked = MonoSingleton<BloodlessGameStateManager>.Instance.MapProgress.fastTravel.IsSceneUnlocked(sceneId);

            img.color = GetComponentInParent<MapNode>().palette.GetColor(unlocked ? colorIndexUnlocked : colorIndexLocked);
            outline.gameObject.SetActive(unlocked);
        }

        public static string IdForScene(string sceneId)
        {
            // Example: a sceneId of Cave gives the id FT_Cave.
            return FastTravelIdPrefix + sceneId;
        }

        public void DoSelectAnimation()
        {
            shakeTweener.enabled = true;
            shakeStartedEvent.Invoke();
        }

        public int colorIndexLocked = 1;
        public int colorIndexUnlocked = -4;

        public void OnSelect()
        {
            scaleTween.enabled = true;
        }

        public void OnDeselect()
        {
            scaleTween.enabled = false;
        }
    }
}
