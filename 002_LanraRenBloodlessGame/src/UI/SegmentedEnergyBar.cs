/*
 * Draws the player's energy as a row of segments, one per unit of maximum energy, each filled by
 * how much of its unit the current energy covers. The player is found through the current scene on
 * Start. The segments are rebuilt whenever the maximum stops matching the segment count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame.UI
{
    public class SegmentedEnergyBar : MonoBehaviour
    {
        public SegmentedEnergyBarElement elementPrefab;
        public Transform elementsParent;

        private Combat.Stamina energy;

        private List<SegmentedEnergyBarElement> elements = new List<SegmentedEnergyBarElement>();

        // Start is called before the first frame update
        void Start()
        {
            PlayerCharacter player = GameStructure.MonoScene.Current.GetSceneComponent<PlayerCharacter>();
            energy = player.impl.Body.energy;

            SpawnElements();
        }

        private void SpawnElements()
        {
            ClearChildren();

            for (int i = 0; i < (int)energy.Max; i++)
            {
                SegmentedEnergyBarElement e = Instantiate(elementPrefab, elementsParent != null ? elementsParent : transform);
                elements.Add(e);
            }
        }

        private void ClearChildren()
        {
            // Without a parent, only the tracked segments are destroyed. With one, every child is
            // destroyed except those whose LayoutElement ignores layout, so such children survive
            // a rebuild.
            if (elementsParent == null)
            {
                foreach (SegmentedEnergyBarElement e in elements)
                {
                    if (e != null) Destroy(e.gameObject);
                }
            }

            elements.Clear();

            if (elementsParent != null)
            {
                foreach (Transform child in elementsParent)
                {
                    LayoutElement le = child.GetComponent<LayoutElement>();
                    if (le == null || !le.ignoreLayout) Destroy(child.gameObject);
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (energy.Max != elements.Count) SpawnElements();

            for (int i = 0; i < elements.Count; i++)
            {
                // Example: current energy 2.4 gives segments 0 and 1 a value of 1, segment 2 a
                // value of 0.4, and the rest 0.
                float t = Mathf.Clamp(energy.Current - i, 0, 1);
                elements[i].SetT(t);
            }
        }
    }
}
