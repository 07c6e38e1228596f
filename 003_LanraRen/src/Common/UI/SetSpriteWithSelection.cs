/*
 * Sets the required Image's sprite to selectedSprite while selected, and restores the sprite it
 * had at Awake on deselect.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.Common.UI
{
    [RequireComponent(typeof(Image))]
    public class SetSpriteWithSelection : SelectionEffect
    {
        private Image image;
        private Sprite deselectedSprite;
        public Sprite selectedSprite;

        protected override void OnAwake()
        {
            image = GetComponent<Image>();
            // Captured once, so a sprite assigned elsewhere later is overwritten on deselect.
            deselectedSprite = image.sprite;
        }

        protected override void OnApply(bool selected)
        {
            image.sprite = selected ? selectedSprite : deselectedSprite;
        }
    }
}
