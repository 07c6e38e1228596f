/*
 * Keeps at most one of a set of GameObjects active, starting at startingIndex, and can step
 * forward or back through them with wrap-around.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanraRen.BloodlessGame.Content
{
    public class ObjectSelector : MonoBehaviour
    {
        public GameObject[] options;
        public bool optionsAreChildren;
        public int startingIndex;
        
        int selectedIndex;

        void Awake()
        {
            // Children are read in hierarchy order and replace any options set in the inspector.
            if (optionsAreChildren)
            {
                var children = new List<GameObject>();
                foreach (Transform child in transform)
                {
                    children.Add(child.gameObject);
                }

                options = children.ToArray();
            }
            Select(startingIndex);
        }

        public void Select(int index)
        {
            selectedIndex = index;

            for (int i = 0; i < options.Length; i++)
            {
                // An index outside the array deactivates every option.
                options[i].SetActive(i == index);
            }
        }

        public void SelectNext()
        {
            Select((selectedIndex + 1) % options.Length);
        }

        public void SelectPrevious()
        {
            // Adding the length keeps the operand non-negative, because C# % can return negatives.
            // With 3 options, index 0 goes to 2.
            Select((selectedIndex - 1 + options.Length) % options.Length);
        }
    }
}
