/*
 * Fills a set of text labels, images and toggled objects from one item, with each entry keyed by a
 * data id. Values come first from ItemDataFinderBase components on this object and otherwise from
 * the item's own GetData. GenericItemElement and ManualUIElement call Refresh whenever their item
 * is to be shown.
 */
using JammerTools;
using LanraRen.Common.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace LanraRen.Common.UI
{
    public class LabelSet : MonoBehaviour
    {
        public GenericDictionary<string, TextMeshProUGUI> labels;
        public GenericDictionary<string, Image> icons;
        [FormerlySerializedAs("toggles")] public GenericDictionary<string, GameObject> boolToggles;
        public GenericDictionary<string, GameObject> presenceToggles;
        private ItemDataFinderBase[] dataFinders;

        private void Awake()
        {
            dataFinders = GetComponents<ItemDataFinderBase>();
        }

        public void Refresh(IDisplayableItem item)
        {
            foreach ((string key, TextMeshProUGUI value) in labels)
            {
                // Any value is shown through ToString, and null data leaves the text empty.
                string text = GetData(key, item)?.ToString();
                value.text = text;
            }

            foreach ((string key, var value) in icons)
            {
                Sprite sprite = GetData(key, item) as Sprite;
                // Missing or non-sprite data yields null, which clears the override so the Image
                // shows its own sprite.
                value.overrideSprite = sprite;
            }

            foreach ((string key, var value) in boolToggles)
            {
                // Only an actual true shows the object; false, null or any non-bool value hides
                // it.
                bool? show = GetData(key, item) as bool?;
                value.gameObject.SetActive(show ?? false);
            }
            foreach ((string key, var value) in presenceToggles)
            {
                // Any non-null value shows the object, even false, whereas the same false under
                // boolToggles would hide it.
                bool show = GetData(key, item) != null;
                value.gameObject.SetActive(show);
            }
        }

        private object GetData(string id, IDisplayableItem item)
        {
            // The first finder with non-null data wins, and the item is asked only if every finder
            // returns null.
            return TryGetDataFromFinders(id, item) ?? item.GetData(id);
        }

        private object TryGetDataFromFinders(string id, IDisplayableItem item)
        {
            object data = null;
            // The empty fallback covers a Refresh made before Awake has cached the finders.
            foreach (ItemDataFinderBase dataFinder in dataFinders ?? System.Array.Empty<ItemDataFinderBase>())
            {
                data = dataFinder.TryGetData(item, id);
                if (data != null)
                {
                    break;
                }
            }

            return data;
        }
    }
}
