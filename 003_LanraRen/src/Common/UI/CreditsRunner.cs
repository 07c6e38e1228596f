/*
 * Builds a scrolling credits list and plays it once. Run spawns one prefab per CreditsInfo entry
 * under spawnParent. It then tweens the scroll rect from scrollStart to scrollEnd at a constant
 * speed and raises ScrollCompleteEvent when the tween ends.
 */
using DG.Tweening;
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace LanraRen.Common.UI
{
    public class CreditsRunner : MonoBehaviour
    {
        public bool autoRun;
        public GenericDictionary< CreditsInfo.Entry.Format, GameObject> prefabs;
        public CreditsInfo info;
        public RectTransform spawnParent;
        public ScrollRect scroll;

        public float scrollStart;
        public float scrollEnd = 1;
        public float scrollSpeed = 50;

        public UnityEvent ScrollCompleteEvent;
        private Tweener tween;

        void Start()
        {
            if (autoRun)
            {
                Run();
            }
        }

        void OnDestroy()
        {
            // Killing the tween stops it from calling OnScrollFinished after this object is gone.
            tween?.Kill();
        }

        public void Run()
        {
            SpawnAll();
            BeginScroll();
        }

        private void BeginScroll()
        {
            // The layout is rebuilt first so that the parent's height includes the entries just
            // spawned.
            LayoutRebuilder.ForceRebuildLayoutImmediate(spawnParent);

            // The duration keeps the pixel speed fixed: a list 6000 high at speed 50 scrolls for
            // 120 seconds.
            float time = spawnParent.rect.height / scrollSpeed;

            scroll.verticalNormalizedPosition = scrollStart;
            // In a ScrollRect a vertical position of 0 is the bottom and 1 is the top, so the
            // defaults of 0 and 1 scroll from bottom to top.
            tween = scroll.DOVerticalNormalizedPos(scrollEnd, time).OnComplete(OnScrollFinished).SetEase(Ease.Linear);
        }

        private void OnScrollFinished()
        {
            ScrollCompleteEvent.Invoke();
        }

        public void SpawnAll()
        {
            foreach (var entry in info.GetEntries())
            {
                Spawn(entry);
            }
        }

        private void Spawn(CreditsInfo.Entry entry)
        {
            // A custom prefab on the entry overrides the prefab mapped to its format.
            var spawn = Instantiate(
                entry.customPrefab != null ? entry.customPrefab : prefabs[entry.format],
                spawnParent);

            if (!string.IsNullOrEmpty(entry.text))
            {
                spawn.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = entry.text;
            }

            if (entry.sprite != null)
            {
                var image = spawn.GetComponentInChildren<Image>();
                image.sprite = entry.sprite;
                image.SetNativeSize();
                // The sprite is set to its native size and then scaled, so a 200 by 100 sprite
                // with scale 0.5 ends at 100 by 50.
                image.rectTransform.sizeDelta *= entry.spriteScale;
            }
        }
    }
}
