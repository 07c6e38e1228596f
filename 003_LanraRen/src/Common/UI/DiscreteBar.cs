/*
 * Shows an integer value as a row of image segments. Build can clear old children, then spawns
 * capacity segments and sets the starting value. SetValue picks each segment's sprite as filled,
 * empty or locked, and it toggles the empty indicators when the value is zero.
 */
using System.Collections.Generic;
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.Common.UI
{
    public class DiscreteBar : MonoBehaviour
    {
        public bool clearOnInit = true;
        public GameObject[] clearExceptions;
        public Image elementPrefab;
        private readonly List<Image> _elements = new List<Image>();

        public Sprite filledSprite;
        public Sprite emptySprite;
        public Sprite lockedSprite;

        public GameObject emptyBarToggle;

        [SerializeReference]
        public IToggle[] emptyToggles;

        /// <summary>
        /// Segments at or above this index always show the locked sprite, whatever the value is.
        /// </summary>
        private int? _lockThreshold;

        public int Max => _elements.Count;

        public IEnumerable<Image> Elements => _elements;

        public void Build(int startingValue, int capacity, int? lockThreshold = null)
        {
            // Without clearing, the new segments are appended to the existing ones and Max grows.
            if (clearOnInit)
            {
                Clear();
            }

            this._lockThreshold = lockThreshold;

            for (int i = 0; i < capacity; i++)
            {
                _elements.Add(Instantiate(elementPrefab, transform));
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

            _elements.Clear();
        }

        public void SetValue(int value)
        {
            for (int i = 0; i < _elements.Count; i++)
            {
                _elements[i].sprite = GetSprite(i,value);
                // A segment whose chosen sprite is unassigned is hidden.
                _elements[i].gameObject.SetActive(_elements[i].sprite != null);
            }

            if (emptyBarToggle != null)
            {
                emptyBarToggle.gameObject.SetActive(value == 0);
            }

            emptyToggles.SetOn(value == 0);
        }

        /// <summary>
        /// For example, capacity 5, value 3 and threshold 4 give filled for indexes 0 to 2, empty
        /// for 3 and locked for 4.
        /// </summary>
        private Sprite GetSprite(int index, int currentValue)
        {
            if (_lockThreshold.HasValue && index >= _lockThreshold)
            {
                return lockedSprite;
            }

            if (currentValue > index)
            {
                return filledSprite;
            }

            return emptySprite;
        }
    }
}
