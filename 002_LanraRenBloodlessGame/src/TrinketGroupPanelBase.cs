/*
 * Base for trinket lists, where subclasses supply the trinkets and this class spawns one element
 * for each. Repopulate destroys the old elements, spawns new ones plus placeholders up to
 * minElements, and restores the selection by index. Initialize must run first because it sets the
 * wardrobe that subclasses read.
 */
using LanraRen.BloodlessGame.PlayerItems;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace LanraRen.BloodlessGame {
    public abstract class TrinketGroupPanelBase : MonoBehaviour {
        public TrinketUIEl uiElPrefab;
        public Transform spawnPoint;
        public int minElements = 0;
        public GameObject dummyElPrefab;
        private List<TrinketUIEl> elements = new List<TrinketUIEl>();
        private List<GameObject> dummyElements = new List<GameObject>();
        public IEnumerable<TrinketUIEl> Elements => elements;

        protected TrinketWardrobe wardrobe;

        public virtual void Initialize() {
            wardrobe = BloodlessGameStateManager.Instance.TrinketWardrobe;
            Repopulate();
        }

        public void Repopulate() {
            //Store selected element index to re-select after repopulating
            var sel = EventSystem.current.currentSelectedGameObject;
            // FindIndex gives -1 when focus was outside this group, in which case the selection is
            // left alone.
            int previousSelectIndex = elements.FindIndex(e => e.gameObject == sel);

            // ClearAll nulls both lists, and they are recreated just below.
            ClearAll();
            
            var trinkets = GetTrinkets();
            elements = new List<TrinketUIEl>();
            dummyElements = new List<GameObject>();
            foreach (var trinket in trinkets) {
                elements.Add(SpawnElement(trinket));
            }
            //Fill rest of UI with empty trinket panels
            int remaining = minElements - elements.Count;
            for (int i = 0; i < remaining; i++) {
                dummyElements.Add(SpawnDummyElement());
            }
            //Re-select previous element, by index
            if (previousSelectIndex >= 0) {
                if(elements.Count > 0) {
                    //previous element
                    GameObject target = elements[Mathf.Min(previousSelectIndex, elements.Count - 1)].gameObject;
                    EventSystem.current.SetSelectedGameObject(target);
                }else {
                    //Group, header or another target
                    var focusTarget = GetComponentInParent<LanraRen.Common.UI.FocusTarget>();
                    if (focusTarget != null) {
                        focusTarget.ReselectFirstTarget();
                    }
                }
            }
        }

        protected abstract IEnumerable<TrinketItem> GetTrinkets();

        protected void ClearAll() {
            // The null checks cover lists already cleared; Destroy is deferred to the end of the
            // frame.
            if (elements != null) {
                foreach (var el in elements) {
                    Destroy(el.gameObject);
                }
            }
            if (dummyElements != null) {
                foreach (var dummy in dummyElements) {
                    Destroy(dummy);
                }
            }
            elements = null;
            dummyElements = null;
        }

        protected TrinketUIEl SpawnElement(TrinketItem trinket) {
            var el = Instantiate(uiElPrefab, spawnPoint);
            el.Initialize(trinket);
            return el;
        }

        private GameObject SpawnDummyElement() {
            return Instantiate(dummyElPrefab, spawnPoint);
        }
    }
}
