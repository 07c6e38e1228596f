/*
 * Shows an icon for each player buff marked to show one. Start clears the panel, finds the scene's
 * player and subscribes to its buff holder, so icons appear only after the first BuffsChanged.
 * Each change rebuilds all icons, and OnDestroy unsubscribes.
 */
using System.Linq;

using LanraRen.Common.Utils;
using LanraRen.GameStructure;

using UnityEngine.UI;

namespace LanraRen.BloodlessGame
{
    public class PlayerBuffsUIPanel : UnityEngine.MonoBehaviour
    {
        public Image iconPrefab; 
        public UnityEngine.Transform iconsParent;

        private BuffHolder buffsHolder;

		private void Start()
		{
			Clear();

			var player = MonoScene.Current.GetSceneComponent<PlayerCharacter>();
            
			buffsHolder = player.impl.Body.buffs;

			buffsHolder.BuffsChanged += Refresh;
		}

		private void OnDestroy()
		{
			if (buffsHolder != null)
			{
				buffsHolder.BuffsChanged -= Refresh;
			}
		}
		
		private void Refresh()
		{
			Clear();
            
			foreach (var buffInstance in buffsHolder.AllBuffs.Where(b => b.ShouldShowIcon))
			{
				var icon = Instantiate(iconPrefab, transform);
                
				icon.sprite = buffInstance.Icon;
			}
		}

		private void Clear()
		{
			// Destroy takes effect at the end of the frame, so old icons linger beside the new
			// ones until then.
			foreach (var child in transform)
			{
				Destroy(((UnityEngine.Transform)child).gameObject);
			}
		}
	}
}
