/*
 * Draws a value as a row of image slots out of Max. A projected gain is shown after the filled
 * slots, and slots past Max are marked as failed. Build sets Max and creates the slots, and
 * SetValue resizes the row and picks each slot's sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.Common.UI
{
    public class ProjectionDiscreteBar : MonoBehaviour
    {
        public Image elementPrefab;
        public bool clearOnInit = true;
        public Sprite filledSprite;
        public Sprite emptySprite;
        public Sprite projectionOkSprite;
        public Sprite projectionFailedSprite;

        private List<Image> elements = new List<Image>();
        public int Max { get; private set; }

        public void Build(int startingValue, int max)
        {
            Max = max;
            // Without clearing, Build appends max new slots, and SetValue then trims the row back
            // to the needed total.
            if (clearOnInit)
                Clear();
            for (var i = 0; i < max; i++)
                elements.Add(Instantiate(elementPrefab, transform));
            SetValue(startingValue, 0);
        }

        private void Clear()
        {
            foreach (Transform child in transform)
                Destroy(child.gameObject);
            elements.Clear();
        }

        public void SetValue(int value, int projection)
        {
            // The row grows past Max when value plus projection exceeds it: Max 5, value 4 and
            // projection 3 give 7 slots, with slots 5 and 6 marked failed.
            var total = Mathf.Max(Max, value + projection);
            ResizeElements(total);
            for (var i = 0; i < elements.Count; i++)
            {
                elements[i].sprite = GetSprite(i, value, projection);
                // A slot whose chosen sprite field is unset is hidden.
                elements[i].gameObject.SetActive(elements[i].sprite != null);
            }
        }

        private Sprite GetSprite(int i, int value, int projection)
        {
            // Overflow is checked first. With Max 5, value 2 and projection 2, slots 0 and 1 are
            // filled, 2 and 3 are projection ok, and 4 is empty.
            if (i > Max - 1)
                return projectionFailedSprite;
            if (value > i)
                return filledSprite;
            if (value + projection > i)
                return projectionOkSprite;
            return emptySprite;
        }

        private void ResizeElements(int total)
        {
            while (total > elements.Count)
                elements.Add(Instantiate(elementPrefab, transform));
            while (total < elements.Count)
            {
                Destroy(elements[elements.Count - 1].gameObject);
                elements.RemoveAt(elements.Count - 1);
            }
        }
    }
}
