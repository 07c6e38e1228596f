/*
 * Keeps only the Behaviour at index selection enabled, so an animation can switch components by
 * changing that field. Update and LateUpdate both compare selection with the last applied index
 * and reapply on a change; an index outside the array disables every option.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.Content
{
    public class ComponentSelectorForAnimation : MonoBehaviour
    {
        public Behaviour[] options;
        public int selection;

        private int activeSelection;


        private void Awake()
        {
            Select(selection);
        }

        private void Update()
        {
            Refresh();
        }
        private void LateUpdate()
        {
            Refresh();
        }

        private void Refresh()
        {
            if (selection != activeSelection)
            {
                Select(selection);
            }
        }

        public void Select(int index)
        {
            activeSelection = index;
            for (int i = 0; i < options.Length; i++)
            {
                options[i].enabled = i == index;
            }
        }
    }
}
