/*
 * Abstract list that spawns one GenericItemElement per displayable item under a parent. It pads
 * the list with dummy objects up to a minimum count and can add trailing space. Subclasses supply
 * the default items, and SetItems replaces them with an override. Start builds the list once, and
 * RespawnItems rebuilds it while trying to keep the same index selected.
 */
using System.Collections.Generic;
using System.Linq;
using JammerTools;
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LanraRen.Common.UI
{
    public abstract class GenericItemsElsGroup : MonoBehaviour
    {
        public bool reselectOnRespawn = true;
        public bool clearChildrenAtStart = true;
        public Transform spawnParentOverride;

        public GenericItemElement prefab;
        public GameObject dummyPrefab;
        /// <summary>
        /// If there are fewer items than this, dummy objects fill up the count.
        /// </summary>
        public int minItems;
        /// <summary>
        /// When set, RespawnItems keeps the current items instead of asking GetItems again.
        /// </summary>
        public bool staticItems;

        public float spaceAtEnd;
        public UnityEvent OnRespawn;

        /// <summary>
        /// Falls back to this object's transform when no override is assigned.
        /// </summary>
        private Transform spawnParent => spawnParentOverride == null ? transform : spawnParentOverride;
        private IDisplayableItem[] items;
        private List<GenericItemElement> elements;
        /// <summary>
        /// Index of the element that was selected before a respawn, or -1 when the selection was
        /// not one of the elements.
        /// </summary>
        private int respawnSelIndex;

        private IDisplayableItem[] itemsOverride;

        /// <summary>
        /// Before initialization this yields an empty sequence instead of null.
        /// </summary>
        public IEnumerable<GenericItemElement> Elements => elements?.AsReadOnly() ?? Enumerable.Empty<GenericItemElement>();

        public IDisplayableItem[] GetItems()
        {
            if (itemsOverride != null)
            {
                return itemsOverride;
            }
            return GetDefaultItems();
        }
        public abstract IDisplayableItem[] GetDefaultItems();

        private void Start()
        {
            // SetItems may already have initialized the list, and this check keeps it from being
            // built twice.
            if (elements == null)
                Initialize();
        }

        private void Initialize()
        {
            items = GetItems();
            elements = new List<GenericItemElement>();
            if (clearChildrenAtStart)
                ClearChildren();
            SpawnItemEls();
        }

        public void SetItems(IDisplayableItem[] newItems)
        {
            // The items are stored as the override, so later RespawnItems calls get them back
            // through GetItems.
            itemsOverride = newItems;
            items = newItems;
            if (elements == null)
            {
                Initialize();
            }
            else
            {
                RespawnItems();
            }
        }

        public void RespawnItems()
        {
            // This must run before ClearChildren, which empties elements and would lose the index.
            RegisterSelectedItem();
            ClearChildren();

            RefreshItems();
            SpawnItemEls();
            if (reselectOnRespawn)
                ReselectAfterRespawn();
        }

        private void RefreshItems()
        {
            if (!staticItems)
            {
                items = GetItems();
            }
        }

        private void ReselectAfterRespawn()
        {
            if (respawnSelIndex >= 0)
            {
                GameObject selEl;
                if (elements.Count > 0)
                {
                    // The index is clamped to the last element: if element 4 was selected and only
                    // 3 remain, index 2 is selected.
                    selEl = elements[Mathf.Min(respawnSelIndex, elements.Count - 1)].gameObject;
                    EventSystem.current.SetSelectedGameObject(selEl);
                }
                else
                {
                    // With no elements left, focus goes back to the first target of the enclosing
                    // FocusTarget, if there is one.
                    FocusTarget focusTarget = GetComponentInParent<FocusTarget>();
                    if (focusTarget != null)
                    {
                        focusTarget.ReselectFirstTarget();
                    }
                }
            }
        }

        private void RegisterSelectedItem()
        {
            GameObject sel = EventSystem.current.currentSelectedGameObject;
            Debug.Log(elements);
            // FindIndex gives -1 when nothing is selected or the selection lies outside this
            // group.
            respawnSelIndex = elements.FindIndex(e => e.gameObject == sel);
        }

        protected void SpawnItemEls()
        {
            foreach (IDisplayableItem item in items)
            {
                GenericItemElement groupEl = Instantiate(prefab, spawnParent);
                groupEl.Setup(item);
                elements.Add(groupEl);
            }

            // Dummies pad the count, so minItems 5 with 3 items adds 2. With more items than
            // minItems the loop runs zero times.
            for (int i = 0; i < minItems - items.Length; i++)
            {
                Instantiate(dummyPrefab, spawnParent);
            }

            if (spaceAtEnd > 0.0f)
            {
                // A bare RectTransform child with a vertical size of spaceAtEnd reserves that much
                // room after the last entry.
                GameObject space = new GameObject("[SPACE]", typeof(RectTransform)) { transform = { parent = spawnParent } };
                RectTransform spaceRT = space.GetComponent<RectTransform>();
                spaceRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, spaceAtEnd);
            }
            // Layout is rebuilt now, so sizes and positions are current before the OnRespawn
            // listeners run.
            LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());

            OnRespawn.Invoke();
        }

        protected void ClearChildren()
        {
            foreach (Transform child in spawnParent)
            {
                // Destroy only takes effect at the end of the frame. Deactivating first hides the
                // old children at once and keeps them out of the immediate layout rebuild in
                // SpawnItemEls.
                child.gameObject.SetActive(false);
                Destroy(child.gameObject);
            }
            // Dummies and the spacer are destroyed along with everything else, but only the
            // spawned elements are tracked in the list.
            elements.Clear();
        }
    }
}
