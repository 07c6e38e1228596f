/*
 * Shows the current page among a fixed number of pages as a row of marker images. Build can clear
 * old children, then spawns one marker per page and marks the starting page. SetValue takes a
 * zero-based page index, styles each marker and toggles the empty indicators when the index is
 * zero.
 */
using System.Collections.Generic;
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.Common.UI
{
    public class PageIndicator : MonoBehaviour
    {
        public bool clearOnInit = true;
        public GameObject[] clearExceptions;
        private List<Image> elements = new List<Image>();

        public GameObject emptyBarToggle;

        [SerializeReference]
        public IToggle[] emptyToggles;

        public Image elementPrefab;
        public Sprite regularSprite;
        public Sprite selectedSprite;
        public bool showCompleted;
        public Sprite completedSprite;

        public int Max => elements.Count;

        public void Build(int startingValue, int total)
        {
            // Without clearing, the new markers are appended to the existing ones and Max grows.
            if (clearOnInit)
            {
                Clear();
            }
            
            for (int i = 0; i < total; i++)
            {
                elements.Add(Instantiate(elementPrefab, transform));
            }

            SetValue(startingValue);
        }

        private void Clear()
        {
            foreach (Transform t in transform)
            {
                // Children listed in clearExceptions and the empty-bar toggle survive the clear.
                if (System.Array.IndexOf(clearExceptions,t.gameObject) == -1 && t.gameObject != emptyBarToggle)
                {
                    Destroy(t.gameObject);
                }
            }
            
            elements.Clear();
        }

        public void SetValue(int value)
        {
            for (int i = 0; i < elements.Count; i++)
            {
                elements[i].sprite = GetSprite(i, value);
                // A marker whose chosen sprite is unassigned is hidden.
                elements[i].gameObject.SetActive(elements[i].sprite != null);
            }

            if (emptyBarToggle != null)
            {
                emptyBarToggle.gameObject.SetActive(value == 0);
            }

            emptyToggles.SetOn(value == 0);
        }

        /// <summary>
        /// With showCompleted, 4 pages and value 2 give completed, completed, selected, regular;
        /// without it they give regular, regular, selected, regular.
        /// </summary>
        private Sprite GetSprite(int i, int value)
        {
            if (showCompleted && i < value)
            {
                return completedSprite;
            }

            if (value != i)
            {
                return regularSprite;
            }

            return selectedSprite;
        }
    }
}
